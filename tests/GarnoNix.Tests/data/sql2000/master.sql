-- Test data for the SQL Server stand-in: a SQL Server 2000 with the databases Shop and Archive.
CREATE TABLE syslogins (name sysname, password sysname, dbname sysname);
INSERT INTO syslogins VALUES ('scribe', 'Scribe#2008', 'master');
CREATE TABLE serverproperty (propertyname sysname, value sql_variant);
INSERT INTO serverproperty VALUES ('ProductVersion', '8.00.2039'), ('Edition', 'Standard Edition'), ('Collation', 'SQL_Latin1_General_CP1_CI_AS'), ('IsClustered', 0);
CREATE TABLE xp_msver ([Index] int, Name sysname, Internal_Value int, Character_Value nvarchar(255));
INSERT INTO xp_msver VALUES (1, 'ProductName', NULL, 'Microsoft SQL Server'), (3, 'Language', 1033, 'English (United States)'),
 (4, 'Platform', NULL, 'NT INTEL X86'), (15, 'WindowsVersion', 170393861, '5.0 (2195)'), (16, 'ProcessorCount', 2, '2'), (19, 'PhysicalMemory', 2047, '2047 (2146947072)');
CREATE TABLE registry (root_key nvarchar(64), key_name nvarchar(256), value_name nvarchar(128), value sql_variant);
INSERT INTO registry VALUES ('HKEY_LOCAL_MACHINE', 'SOFTWARE\Microsoft\MSSQLServer\Setup', 'SQLPath', 'C:\Program Files\Microsoft SQL Server\MSSQL'),
 ('HKEY_LOCAL_MACHINE', 'Software\Microsoft\MSSQLServer\MSSQLServer', 'LoginMode', 1),
 ('HKEY_LOCAL_MACHINE', 'Software\Microsoft\MSSQLServer\MSSQLServer', 'AuditLevel', 3);
CREATE TABLE syscurconfigs (value int, config int, comment nvarchar(255), status smallint);
INSERT INTO syscurconfigs VALUES (5000, 106, 'Number of locks for all users', 3), (0, 115, 'Allow triggers to be invoked within triggers', 1), (4096, 505, 'Network packet size', 1);
CREATE TABLE sysdatabases (name sysname, dbid smallint, sid varbinary(85), mode smallint, status int, status2 int, crdate datetime,
 reserved datetime, category int, cmptlevel tinyint, filename nvarchar(260), version smallint);
INSERT INTO sysdatabases VALUES ('master', 1, NULL, 0, 24, 1090519040, '2000-08-06 01:29:12', '1900-01-01 00:00:00', 0, 80, 'C:\MSSQL\Data\master.mdf', 539),
 ('Shop', 7, NULL, 0, 4194329, 1090519040, '2004-03-15 10:00:00', '1900-01-01 00:00:00', 0, 80, 'C:\MSSQL\Data\Shop.mdf', 539),
 ('Archive', 8, NULL, 0, 24, 1090519040, '2005-01-10 09:00:00', '1900-01-01 00:00:00', 0, 80, 'C:\MSSQL\Data\Archive.mdf', 539);
CREATE TABLE databaseproperty (dbname sysname, property sysname, value sql_variant);
INSERT INTO databaseproperty VALUES ('Shop', 'IsAnsiNullDefault', 0), ('Shop', 'IsAnsiNullsEnabled', 1), ('Shop', 'IsAnsiPaddingEnabled', 0),
 ('Shop', 'IsAnsiWarningsEnabled', 0), ('Shop', 'IsArithmeticAbortEnabled', 0), ('Shop', 'IsAutoCreateStatistics', 1),
 ('Shop', 'IsAutoUpdateStatistics', 1), ('Shop', 'IsCloseCursorsOnCommitEnabled', 0), ('Shop', 'IsNullConcat', 0),
 ('Shop', 'IsNumericRoundAbortEnabled', 0), ('Shop', 'IsQuotedIdentifiersEnabled', 0), ('Shop', 'IsReadOnly', 0),
 ('Shop', 'IsRecursiveTriggersEnabled', 0), ('Shop', 'IsLocalCursorsDefault', 0), ('Shop', 'IsTornPageDetectionEnabled', 1),
 ('Shop', 'Recovery', 'BULK_LOGGED'), ('Shop', 'UserAccess', 'RESTRICTED_USER'),
 ('Archive', 'IsAnsiNullDefault', 0), ('Archive', 'IsAnsiNullsEnabled', 0), ('Archive', 'IsAnsiPaddingEnabled', 0),
 ('Archive', 'IsAnsiWarningsEnabled', 0), ('Archive', 'IsArithmeticAbortEnabled', 0), ('Archive', 'IsAutoCreateStatistics', 1),
 ('Archive', 'IsAutoUpdateStatistics', 1), ('Archive', 'IsCloseCursorsOnCommitEnabled', 0), ('Archive', 'IsNullConcat', 0),
 ('Archive', 'IsNumericRoundAbortEnabled', 0), ('Archive', 'IsQuotedIdentifiersEnabled', 0), ('Archive', 'IsReadOnly', 0),
 ('Archive', 'IsRecursiveTriggersEnabled', 0), ('Archive', 'IsLocalCursorsDefault', 0), ('Archive', 'IsTornPageDetectionEnabled', 1),
 ('Archive', 'Recovery', 'SIMPLE'), ('Archive', 'UserAccess', 'MULTI_USER');
