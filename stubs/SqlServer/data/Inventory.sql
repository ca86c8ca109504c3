-- Data of the plain SQL Server stand-in (see ../Program.cs): the catalog of database Inventory on
-- a SQL Server 2008 R2, in SQL Server's catalog views, as in Sales.sql.
CREATE TABLE sys.schemas (name sysname, schema_id int, principal_id int);
INSERT INTO sys.schemas VALUES ('dbo', 1, 1), ('guest', 2, 2), ('INFORMATION_SCHEMA', 3, 3), ('sys', 4, 4);

CREATE TABLE sys.types (name sysname, system_type_id tinyint, user_type_id int, schema_id int, principal_id int,
 max_length smallint, precision tinyint, scale tinyint, collation_name sysname, is_nullable bit, is_user_defined bit,
 is_assembly_type bit, default_object_id int, rule_object_id int, is_table_type bit);
INSERT INTO sys.types VALUES
 ('image', 34, 34, 4, NULL, 16, 0, 0, NULL, 1, 0, 0, 0, 0, 0), ('text', 35, 35, 4, NULL, 16, 0, 0, 'Latin1_General_CI_AS', 1, 0, 0, 0, 0, 0),
 ('uniqueidentifier', 36, 36, 4, NULL, 16, 0, 0, NULL, 1, 0, 0, 0, 0, 0), ('date', 40, 40, 4, NULL, 3, 10, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('time', 41, 41, 4, NULL, 5, 16, 7, NULL, 1, 0, 0, 0, 0, 0), ('datetime2', 42, 42, 4, NULL, 8, 27, 7, NULL, 1, 0, 0, 0, 0, 0),
 ('datetimeoffset', 43, 43, 4, NULL, 10, 34, 7, NULL, 1, 0, 0, 0, 0, 0), ('tinyint', 48, 48, 4, NULL, 1, 3, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('smallint', 52, 52, 4, NULL, 2, 5, 0, NULL, 1, 0, 0, 0, 0, 0), ('int', 56, 56, 4, NULL, 4, 10, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('smalldatetime', 58, 58, 4, NULL, 4, 16, 0, NULL, 1, 0, 0, 0, 0, 0), ('real', 59, 59, 4, NULL, 4, 24, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('money', 60, 60, 4, NULL, 8, 19, 4, NULL, 1, 0, 0, 0, 0, 0), ('datetime', 61, 61, 4, NULL, 8, 23, 3, NULL, 1, 0, 0, 0, 0, 0),
 ('float', 62, 62, 4, NULL, 8, 53, 0, NULL, 1, 0, 0, 0, 0, 0), ('sql_variant', 98, 98, 4, NULL, 8016, 0, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('ntext', 99, 99, 4, NULL, 16, 0, 0, 'Latin1_General_CI_AS', 1, 0, 0, 0, 0, 0), ('bit', 104, 104, 4, NULL, 1, 1, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('decimal', 106, 106, 4, NULL, 17, 38, 38, NULL, 1, 0, 0, 0, 0, 0), ('numeric', 108, 108, 4, NULL, 17, 38, 38, NULL, 1, 0, 0, 0, 0, 0),
 ('smallmoney', 122, 122, 4, NULL, 4, 10, 4, NULL, 1, 0, 0, 0, 0, 0), ('bigint', 127, 127, 4, NULL, 8, 19, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('hierarchyid', 240, 128, 4, NULL, 892, 0, 0, NULL, 1, 0, 1, 0, 0, 0), ('geometry', 240, 129, 4, NULL, -1, 0, 0, NULL, 1, 0, 1, 0, 0, 0),
 ('geography', 240, 130, 4, NULL, -1, 0, 0, NULL, 1, 0, 1, 0, 0, 0), ('varbinary', 165, 165, 4, NULL, 8000, 0, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('varchar', 167, 167, 4, NULL, 8000, 0, 0, 'Latin1_General_CI_AS', 1, 0, 0, 0, 0, 0), ('binary', 173, 173, 4, NULL, 8000, 0, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('char', 175, 175, 4, NULL, 8000, 0, 0, 'Latin1_General_CI_AS', 1, 0, 0, 0, 0, 0), ('timestamp', 189, 189, 4, NULL, 8, 0, 0, NULL, 0, 0, 0, 0, 0, 0),
 ('nvarchar', 231, 231, 4, NULL, 8000, 0, 0, 'Latin1_General_CI_AS', 1, 0, 0, 0, 0, 0), ('nchar', 239, 239, 4, NULL, 8000, 0, 0, 'Latin1_General_CI_AS', 1, 0, 0, 0, 0, 0),
 ('xml', 241, 241, 4, NULL, -1, 0, 0, NULL, 1, 0, 0, 0, 0, 0), ('sysname', 231, 256, 4, NULL, 256, 0, 0, 'Latin1_General_CI_AS', 0, 0, 0, 0, 0, 0);

CREATE TABLE sys.objects (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int, type char(2) COLLATE RTRIM,
 type_desc nvarchar(60), create_date datetime, modify_date datetime, is_ms_shipped bit, is_published bit, is_schema_published bit);
INSERT INTO sys.objects VALUES
 ('Product', 201, NULL, 1, 0, 'U ', 'USER_TABLE', '2010-06-02 11:21:00', '2010-06-02 11:21:00', 0, 0, 0),
 ('PK_Product', 202, NULL, 1, 201, 'PK', 'PRIMARY_KEY_CONSTRAINT', '2010-06-02 11:21:00', '2010-06-02 11:21:00', 0, 0, 0),
 ('Stock', 203, NULL, 1, 0, 'U ', 'USER_TABLE', '2010-06-02 11:22:00', '2010-06-02 11:22:00', 0, 0, 0),
 ('FK_Stock_Product', 204, NULL, 1, 203, 'F ', 'FOREIGN_KEY_CONSTRAINT', '2010-06-02 11:22:00', '2010-06-02 11:22:00', 0, 0, 0),
 ('DF_Stock_Quantity', 205, NULL, 1, 203, 'D ', 'DEFAULT_CONSTRAINT', '2010-06-02 11:22:00', '2010-06-02 11:22:00', 0, 0, 0),
 ('vLowStock', 206, NULL, 1, 0, 'V ', 'VIEW', '2010-06-02 11:23:00', '2010-06-02 11:23:00', 0, 0, 0),
 ('Restock', 207, NULL, 1, 0, 'P ', 'SQL_STORED_PROCEDURE', '2010-06-02 11:24:00', '2010-06-02 11:24:00', 0, 0, 0),
 ('trLowStock_Update', 208, NULL, 1, 206, 'TR', 'SQL_TRIGGER', '2010-06-02 11:25:00', '2010-06-02 11:25:00', 0, 0, 0),
 ('CK_Stock_Quantity', 209, NULL, 1, 203, 'C ', 'CHECK_CONSTRAINT', '2010-06-02 11:22:00', '2010-06-02 11:22:00', 0, 0, 0);

CREATE TABLE sys.columns (object_id int, name sysname, column_id int, system_type_id tinyint, user_type_id int,
 max_length smallint, precision tinyint, scale tinyint, collation_name sysname, is_nullable bit, is_ansi_padded bit,
 is_rowguidcol bit, is_identity bit, is_computed bit, default_object_id int);
INSERT INTO sys.columns VALUES
 (201, 'ProductId', 1, 56, 56, 4, 10, 0, NULL, 0, 0, 0, 0, 0, 0),
 (201, 'Code', 2, 167, 167, 20, 0, 0, 'Latin1_General_CI_AS', 0, 1, 0, 0, 0, 0),
 (201, 'Price', 3, 106, 106, 9, 10, 2, NULL, 0, 0, 0, 0, 0, 0),
 (201, 'Notes', 4, 231, 231, -1, 0, 0, 'Latin1_General_CI_AS', 1, 1, 0, 0, 0, 0),
 (203, 'ProductId', 1, 56, 56, 4, 10, 0, NULL, 0, 0, 0, 0, 0, 0),
 (203, 'Quantity', 2, 56, 56, 4, 10, 0, NULL, 0, 0, 0, 0, 0, 205),
 (203, 'Location', 3, 240, 130, -1, 0, 0, NULL, 1, 0, 0, 0, 0, 0),
 (206, 'Code', 1, 167, 167, 20, 0, 0, 'Latin1_General_CI_AS', 0, 1, 0, 0, 0, 0),
 (206, 'Quantity', 2, 56, 56, 4, 10, 0, NULL, 1, 0, 0, 0, 0, 0);

CREATE TABLE sys.default_constraints (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int,
 type char(2) COLLATE RTRIM, type_desc nvarchar(60), create_date datetime, modify_date datetime, is_ms_shipped bit, is_published bit,
 is_schema_published bit, parent_column_id int, definition nvarchar(4000), is_system_named bit);
INSERT INTO sys.default_constraints VALUES
 ('DF_Stock_Quantity', 205, NULL, 1, 203, 'D ', 'DEFAULT_CONSTRAINT', '2010-06-02 11:22:00', '2010-06-02 11:22:00', 0, 0, 0, 2, '((12)*(2))', 0);

CREATE TABLE sys.check_constraints (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int,
 type char(2) COLLATE RTRIM, type_desc nvarchar(60), create_date datetime, modify_date datetime, is_ms_shipped bit, is_published bit,
 is_schema_published bit, is_disabled bit, is_not_for_replication bit, is_not_trusted bit, parent_column_id int,
 definition nvarchar(4000), uses_database_collation bit, is_system_named bit);
INSERT INTO sys.check_constraints VALUES
 ('CK_Stock_Quantity', 209, NULL, 1, 203, 'C ', 'CHECK_CONSTRAINT', '2010-06-02 11:22:00', '2010-06-02 11:22:00', 0, 0, 0, 0, 0, 0, 2, '(([Quantity]%(12))=(0))', 1, 0);
CREATE TABLE sys.indexes (object_id int, name sysname, index_id int, type tinyint, type_desc nvarchar(60), is_unique bit,
 data_space_id int, ignore_dup_key bit, is_primary_key bit, is_unique_constraint bit, fill_factor tinyint, is_padded bit,
 is_disabled bit, is_hypothetical bit, allow_row_locks bit, allow_page_locks bit);
INSERT INTO sys.indexes VALUES
 (201, 'PK_Product', 1, 1, 'CLUSTERED', 1, 1, 0, 1, 0, 0, 0, 0, 0, 1, 1),
 (203, NULL, 0, 0, 'HEAP', 0, 1, 0, 0, 0, 0, 0, 0, 0, 1, 1),
 (203, 'IX_Stock_Product&Quantity', 2, 2, 'NONCLUSTERED', 1, 1, 0, 0, 0, 0, 0, 0, 0, 1, 1);

CREATE TABLE sys.index_columns (object_id int, index_id int, index_column_id int, column_id int, key_ordinal tinyint,
 partition_ordinal tinyint, is_descending_key bit, is_included_column bit);
INSERT INTO sys.index_columns VALUES (201, 1, 1, 1, 1, 0, 0, 0), (203, 2, 1, 1, 1, 0, 0, 0), (203, 2, 2, 2, 2, 0, 0, 0);

CREATE TABLE sys.foreign_keys (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int,
 type char(2) COLLATE RTRIM, type_desc nvarchar(60), create_date datetime, modify_date datetime, is_ms_shipped bit, is_published bit,
 is_schema_published bit, referenced_object_id int, key_index_id int, is_disabled bit, is_not_for_replication bit,
 is_not_trusted bit, delete_referential_action tinyint, delete_referential_action_desc nvarchar(60),
 update_referential_action tinyint, update_referential_action_desc nvarchar(60), is_system_named bit);
INSERT INTO sys.foreign_keys VALUES
 ('FK_Stock_Product', 204, NULL, 1, 203, 'F ', 'FOREIGN_KEY_CONSTRAINT', '2010-06-02 11:22:00', '2010-06-02 11:22:00', 0, 0, 0, 201, 1, 0, 0, 0, 0, 'NO_ACTION', 0, 'NO_ACTION', 0);

CREATE TABLE sys.foreign_key_columns (constraint_object_id int, constraint_column_id int, parent_object_id int,
 parent_column_id int, referenced_object_id int, referenced_column_id int);
INSERT INTO sys.foreign_key_columns VALUES (204, 1, 203, 1, 201, 1);

CREATE TABLE sys.parameters (object_id int, name sysname, parameter_id int, system_type_id tinyint, user_type_id int,
 max_length smallint, precision tinyint, scale tinyint, is_output bit, is_cursor_ref bit, has_default_value bit,
 is_xml_document bit, default_value sql_variant, xml_collection_id int, is_readonly bit);
INSERT INTO sys.parameters VALUES
 (207, '@ProductId', 1, 56, 56, 4, 10, 0, 0, 0, 0, 0, NULL, 0, 0),
 (207, '@Quantity', 2, 56, 56, 4, 10, 0, 0, 0, 1, 0, 10, 0, 0);

CREATE TABLE sys.triggers (name sysname, object_id int, parent_class tinyint, parent_class_desc nvarchar(60), parent_id int,
 type char(2) COLLATE RTRIM, type_desc nvarchar(60), create_date datetime, modify_date datetime, is_ms_shipped bit, is_disabled bit,
 is_not_for_replication bit, is_instead_of_trigger bit);
INSERT INTO sys.triggers VALUES
 ('trLowStock_Update', 208, 1, 'OBJECT_OR_COLUMN', 206, 'TR', 'SQL_TRIGGER', '2010-06-02 11:25:00', '2010-06-02 11:25:00', 0, 0, 0, 1);
CREATE TABLE sys.trigger_events (object_id int, type int, type_desc nvarchar(60), is_first bit, is_last bit,
 event_group_type int, event_group_type_desc nvarchar(60), is_trigger_event bit);
INSERT INTO sys.trigger_events VALUES (208, 2, 'UPDATE', 0, 0, NULL, NULL, 1);
CREATE TABLE sys.sql_modules (object_id int, definition nvarchar(-1), uses_ansi_nulls bit, uses_quoted_identifier bit,
 is_schema_bound bit, uses_database_collation bit, is_recompiled bit, null_on_null_input bit, execute_as_principal_id int);
INSERT INTO sys.sql_modules VALUES
 (208, replace('CREATE TRIGGER dbo.trLowStock_Update ON dbo.vLowStock INSTEAD OF UPDATE
AS
    UPDATE s SET Quantity = i.Quantity FROM dbo.Stock s JOIN dbo.Product p ON p.ProductId = s.ProductId JOIN inserted i ON i.Code = p.Code
', char(10), char(13, 10)), 1, 1, 0, 0, 0, 0, NULL);
CREATE TABLE sys.system_sql_modules (object_id int, definition nvarchar(-1), uses_ansi_nulls bit, uses_quoted_identifier bit,
 is_schema_bound bit, uses_database_collation bit, is_recompiled bit, null_on_null_input bit, execute_as_principal_id int);
CREATE TABLE sys.syscomments (id int, number smallint, colid smallint, status smallint, texttype smallint, language smallint,
 encrypted bit, compressed bit, text nvarchar(4000));
INSERT INTO sys.syscomments VALUES
 (206, 1, 1, 0, 2, 0, 0, 0, replace('CREATE VIEW dbo.vLowStock
AS
SELECT p.Code, s.Quantity FROM dbo.Product p JOIN dbo.Stock s ON s.ProductId = p.ProductId WHERE s.Quantity < 5
', char(10), char(13, 10))),
 (207, 1, 1, 0, 2, 0, 0, 0, replace('CREATE PROCEDURE dbo.Restock @ProductId int, @Quantity int = 10
AS
    UPDATE dbo.Stock SET Quantity = Quantity + @Quantity WHERE ProductId = @ProductId
    PRINT ''Restocked.
''
', char(10), char(13, 10)));

CREATE TABLE sys.extended_properties (class tinyint, class_desc nvarchar(60), major_id int, minor_id int, name sysname, value sql_variant);
INSERT INTO sys.extended_properties VALUES (1, 'OBJECT_OR_COLUMN', 201, 0, 'MS_Description', 'Things we keep.');

CREATE TABLE sys.dm_db_partition_stats (partition_id bigint, object_id int, index_id int, partition_number int,
 in_row_data_page_count bigint, used_page_count bigint, reserved_page_count bigint, row_count bigint);
INSERT INTO sys.dm_db_partition_stats VALUES
 (72057594040000512, 201, 1, 1, 2, 4, 9, 40), (72057594040066048, 203, 0, 1, 1, 1, 9, 40), (72057594040131584, 203, 2, 1, 1, 2, 9, 40);

CREATE TABLE sys.database_files (file_id int, type tinyint, type_desc nvarchar(60), name sysname, physical_name nvarchar(260), size int);
INSERT INTO sys.database_files VALUES (1, 0, 'ROWS', 'Inventory', 'D:\Data\Inventory.mdf', 256), (2, 1, 'LOG', 'Inventory_log', 'D:\Data\Inventory_log.ldf', 64);
