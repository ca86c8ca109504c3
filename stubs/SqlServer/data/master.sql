-- Data of the plain SQL Server stand-in (see ../Program.cs): the server, a SQL Server 2008 R2.
-- Tables carry SQL Server's names, column types and order for what the library reads;
-- syslogins holds plain passwords, and serverproperty, databaseproperty and registry hold the
-- values that SERVERPROPERTY, DATABASEPROPERTYEX and xp_instance_regread look up.
CREATE TABLE syslogins (name sysname, password sysname, dbname sysname);
INSERT INTO syslogins VALUES ('scribe', 'Scribe#2008', 'master');

CREATE TABLE serverproperty (propertyname sysname, value sql_variant);
INSERT INTO serverproperty VALUES
 ('ProductVersion', '10.50.1600.1'), ('Edition', 'Developer Edition'),
 ('Collation', 'SQL_Latin1_General_CP1_CI_AS'), ('IsClustered', 0);

CREATE TABLE databaseproperty (dbname sysname, property sysname, value sql_variant);

CREATE TABLE xp_msver ([Index] int, Name sysname, Internal_Value int, Character_Value nvarchar(255));
INSERT INTO xp_msver VALUES
 (1, 'ProductName', NULL, 'Microsoft SQL Server'),
 (2, 'ProductVersion', 655410, '10.50.1600.1'),
 (3, 'Language', 1033, 'English (United States)'),
 (4, 'Platform', NULL, 'NT x64'),
 (15, 'WindowsVersion', 393217, '6.1 (7601)'),
 (16, 'ProcessorCount', 4, '4'),
 (19, 'PhysicalMemory', 8191, '8191 (8588464128)');

CREATE TABLE registry (root_key nvarchar(64), key_name nvarchar(256), value_name nvarchar(128), value sql_variant);
INSERT INTO registry VALUES
 ('HKEY_LOCAL_MACHINE', 'SOFTWARE\Microsoft\MSSQLServer\Setup', 'SQLPath', 'C:\Program Files\Microsoft SQL Server\MSSQL10_50.MSSQLSERVER\MSSQL'),
 ('HKEY_LOCAL_MACHINE', 'Software\Microsoft\MSSQLServer\MSSQLServer', 'LoginMode', 2),
 ('HKEY_LOCAL_MACHINE', 'Software\Microsoft\MSSQLServer\MSSQLServer', 'AuditLevel', 2);

CREATE TABLE syscurconfigs (value int, config int, comment nvarchar(255), status smallint);
INSERT INTO syscurconfigs VALUES
 (0, 106, 'Number of locks for all users', 3), (1, 115, 'Allow triggers to be invoked within triggers', 1),
 (0, 124, 'default language', 1), (4096, 505, 'Network packet size', 1),
 (0, 544, 'c2 audit mode', 3), (20, 1519, 'remote login timeout', 1),
 (600, 1520, 'remote query timeout', 1), (-1, 1541, 'maximum time to wait for query memory', 3),
 (0, 1547, 'scan for startup stored procedures', 3), (2049, 1127, 'two digit year cutoff', 3);

CREATE TABLE sys.databases (name sysname, database_id int, source_database_id int, owner_sid varbinary(85),
 create_date datetime, compatibility_level tinyint, collation_name sysname, user_access tinyint, user_access_desc nvarchar(60),
 is_read_only bit, is_auto_close_on bit, is_auto_shrink_on bit, state tinyint, state_desc nvarchar(60),
 is_in_standby bit, is_cleanly_shutdown bit, is_supplemental_logging_enabled bit, snapshot_isolation_state tinyint,
 snapshot_isolation_state_desc nvarchar(60), is_read_committed_snapshot_on bit, recovery_model tinyint, recovery_model_desc nvarchar(60),
 page_verify_option tinyint, page_verify_option_desc nvarchar(60), is_auto_create_stats_on bit, is_auto_update_stats_on bit,
 is_auto_update_stats_async_on bit, is_ansi_null_default_on bit, is_ansi_nulls_on bit, is_ansi_padding_on bit,
 is_ansi_warnings_on bit, is_arithabort_on bit, is_concat_null_yields_null_on bit, is_numeric_roundabort_on bit,
 is_quoted_identifier_on bit, is_recursive_triggers_on bit, is_cursor_close_on_commit_on bit, is_local_cursor_default bit,
 is_fulltext_enabled bit, is_trustworthy_on bit, is_db_chaining_on bit, is_parameterization_forced bit,
 is_master_key_encrypted_by_server bit, is_published bit, is_subscribed bit, is_merge_published bit, is_distributor bit,
 is_sync_with_backup bit, service_broker_guid uniqueidentifier, is_broker_enabled bit, log_reuse_wait tinyint,
 log_reuse_wait_desc nvarchar(60), is_date_correlation_on bit);
INSERT INTO sys.databases VALUES
 ('master', 1, NULL, NULL, '2003-04-08 09:13:36', 100, 'SQL_Latin1_General_CP1_CI_AS', 0, 'MULTI_USER', 0, 0, 0, 0, 'ONLINE', 0, 0, 0, 1, 'ON', 0, 3, 'SIMPLE', 2, 'CHECKSUM', 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 1, 0, 0, 0, 0, 0, 0, 0, '00000000-0000-0000-0000-000000000000', 0, 0, 'NOTHING', 0),
 ('tempdb', 2, NULL, NULL, '2010-06-01 08:00:00', 100, 'SQL_Latin1_General_CP1_CI_AS', 0, 'MULTI_USER', 0, 0, 0, 0, 'ONLINE', 0, 0, 0, 0, 'OFF', 0, 3, 'SIMPLE', 2, 'CHECKSUM', 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 1, 0, 0, 0, 0, 0, 0, 0, '00000000-0000-0000-0000-000000000000', 0, 0, 'NOTHING', 0),
 ('Inventory', 7, NULL, NULL, '2010-06-02 11:20:05', 100, NULL, 0, 'MULTI_USER', 0, 1, 0, 0, 'ONLINE', 0, 0, 0, 0, 'OFF', 0, 3, 'SIMPLE', 2, 'CHECKSUM', 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, '1F0D3C52-5D7E-4A38-9E0B-7A6C2B6E3F11', 1, 0, 'NOTHING', 0),
 ('Sales', 5, NULL, NULL, '2010-06-01 09:30:00', 100, 'SQL_Latin1_General_CP1_CI_AS', 0, 'MULTI_USER', 0, 0, 0, 0, 'ONLINE', 0, 1, 0, 0, 'OFF', 0, 1, 'FULL', 2, 'CHECKSUM', 1, 1, 0, 0, 1, 1, 1, 1, 1, 0, 1, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, '6B29FC40-CA47-1067-B31D-00DD010662DA', 1, 2, 'LOG_BACKUP', 0);
