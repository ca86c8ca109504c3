-- Data of the plain SQL Server stand-in (see ../Program.cs): the catalog of database Sales on a
-- SQL Server 2008 R2, in SQL Server's catalog views (schema sys), with their column types and order
-- for what the library reads. Module text has CR LF line breaks, as SQL Server keeps it.
CREATE TABLE sys.schemas (name sysname, schema_id int, principal_id int);
INSERT INTO sys.schemas VALUES ('dbo', 1, 1), ('guest', 2, 2), ('INFORMATION_SCHEMA', 3, 3), ('sys', 4, 4), ('Sales', 5, 1);

CREATE TABLE sys.types (name sysname, system_type_id tinyint, user_type_id int, schema_id int, principal_id int,
 max_length smallint, precision tinyint, scale tinyint, collation_name sysname, is_nullable bit, is_user_defined bit,
 is_assembly_type bit, default_object_id int, rule_object_id int, is_table_type bit);
INSERT INTO sys.types VALUES
 ('image', 34, 34, 4, NULL, 16, 0, 0, NULL, 1, 0, 0, 0, 0, 0), ('text', 35, 35, 4, NULL, 16, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 1, 0, 0, 0, 0, 0),
 ('uniqueidentifier', 36, 36, 4, NULL, 16, 0, 0, NULL, 1, 0, 0, 0, 0, 0), ('date', 40, 40, 4, NULL, 3, 10, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('time', 41, 41, 4, NULL, 5, 16, 7, NULL, 1, 0, 0, 0, 0, 0), ('datetime2', 42, 42, 4, NULL, 8, 27, 7, NULL, 1, 0, 0, 0, 0, 0),
 ('datetimeoffset', 43, 43, 4, NULL, 10, 34, 7, NULL, 1, 0, 0, 0, 0, 0), ('tinyint', 48, 48, 4, NULL, 1, 3, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('smallint', 52, 52, 4, NULL, 2, 5, 0, NULL, 1, 0, 0, 0, 0, 0), ('int', 56, 56, 4, NULL, 4, 10, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('smalldatetime', 58, 58, 4, NULL, 4, 16, 0, NULL, 1, 0, 0, 0, 0, 0), ('real', 59, 59, 4, NULL, 4, 24, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('money', 60, 60, 4, NULL, 8, 19, 4, NULL, 1, 0, 0, 0, 0, 0), ('datetime', 61, 61, 4, NULL, 8, 23, 3, NULL, 1, 0, 0, 0, 0, 0),
 ('float', 62, 62, 4, NULL, 8, 53, 0, NULL, 1, 0, 0, 0, 0, 0), ('sql_variant', 98, 98, 4, NULL, 8016, 0, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('ntext', 99, 99, 4, NULL, 16, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 1, 0, 0, 0, 0, 0), ('bit', 104, 104, 4, NULL, 1, 1, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('decimal', 106, 106, 4, NULL, 17, 38, 38, NULL, 1, 0, 0, 0, 0, 0), ('numeric', 108, 108, 4, NULL, 17, 38, 38, NULL, 1, 0, 0, 0, 0, 0),
 ('smallmoney', 122, 122, 4, NULL, 4, 10, 4, NULL, 1, 0, 0, 0, 0, 0), ('bigint', 127, 127, 4, NULL, 8, 19, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('hierarchyid', 240, 128, 4, NULL, 892, 0, 0, NULL, 1, 0, 1, 0, 0, 0), ('varbinary', 165, 165, 4, NULL, 8000, 0, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('varchar', 167, 167, 4, NULL, 8000, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 1, 0, 0, 0, 0, 0), ('binary', 173, 173, 4, NULL, 8000, 0, 0, NULL, 1, 0, 0, 0, 0, 0),
 ('char', 175, 175, 4, NULL, 8000, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 1, 0, 0, 0, 0, 0), ('timestamp', 189, 189, 4, NULL, 8, 0, 0, NULL, 0, 0, 0, 0, 0, 0),
 ('nvarchar', 231, 231, 4, NULL, 8000, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 1, 0, 0, 0, 0, 0), ('nchar', 239, 239, 4, NULL, 8000, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 1, 0, 0, 0, 0, 0),
 ('xml', 241, 241, 4, NULL, -1, 0, 0, NULL, 1, 0, 0, 0, 0, 0), ('sysname', 231, 256, 4, NULL, 256, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 0, 0, 0, 0, 0, 0),
 ('Phone', 231, 257, 1, NULL, 40, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 1, 1, 0, 0, 0, 0);

CREATE TABLE sys.objects (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int, type char(2) COLLATE RTRIM,
 type_desc nvarchar(60), create_date datetime, modify_date datetime, is_ms_shipped bit, is_published bit, is_schema_published bit);
INSERT INTO sys.objects VALUES
 ('Customer', 101, NULL, 1, 0, 'U ', 'USER_TABLE', '2010-06-01 09:31:00', '2010-06-03 14:00:00', 0, 0, 0),
 ('PK_Customer', 102, NULL, 1, 101, 'PK', 'PRIMARY_KEY_CONSTRAINT', '2010-06-01 09:31:00', '2010-06-01 09:31:00', 0, 0, 0),
 ('DF_Customer_CreatedOn', 103, NULL, 1, 101, 'D ', 'DEFAULT_CONSTRAINT', '2010-06-01 09:31:00', '2010-06-01 09:31:00', 0, 0, 0),
 ('CK_Customer_Rating', 104, NULL, 1, 101, 'C ', 'CHECK_CONSTRAINT', '2010-06-01 09:31:00', '2010-06-01 09:31:00', 0, 0, 0),
 ('Order', 105, NULL, 5, 0, 'U ', 'USER_TABLE', '2010-06-01 09:32:00', '2010-06-01 09:32:00', 0, 0, 0),
 ('PK_Order', 106, NULL, 5, 105, 'PK', 'PRIMARY_KEY_CONSTRAINT', '2010-06-01 09:32:00', '2010-06-01 09:32:00', 0, 0, 0),
 ('FK_Order_Customer', 107, NULL, 5, 105, 'F ', 'FOREIGN_KEY_CONSTRAINT', '2010-06-01 09:32:00', '2010-06-01 09:32:00', 0, 0, 0),
 ('trOrder_Insert', 108, NULL, 5, 105, 'TR', 'SQL_TRIGGER', '2010-06-01 09:33:00', '2010-06-01 09:33:00', 0, 0, 0),
 ('vCustomerOrders', 109, NULL, 1, 0, 'V ', 'VIEW', '2010-06-01 09:34:00', '2010-06-01 09:34:00', 0, 0, 0),
 ('GetCustomer', 110, NULL, 1, 0, 'P ', 'SQL_STORED_PROCEDURE', '2010-06-01 09:35:00', '2010-06-02 10:00:00', 0, 0, 0),
 ('AddOrder', 111, NULL, 5, 0, 'P ', 'SQL_STORED_PROCEDURE', '2010-06-01 09:36:00', '2010-06-01 09:36:00', 0, 0, 0),
 ('OrderTotal', 112, NULL, 1, 0, 'FN', 'SQL_SCALAR_FUNCTION', '2010-06-01 09:37:00', '2010-06-01 09:37:00', 0, 0, 0),
 ('CustomerOrders', 113, NULL, 1, 0, 'TF', 'SQL_TABLE_VALUED_FUNCTION', '2010-06-01 09:38:00', '2010-06-01 09:38:00', 0, 0, 0);

CREATE TABLE sys.columns (object_id int, name sysname, column_id int, system_type_id tinyint, user_type_id int,
 max_length smallint, precision tinyint, scale tinyint, collation_name sysname, is_nullable bit, is_ansi_padded bit,
 is_rowguidcol bit, is_identity bit, is_computed bit, default_object_id int);
INSERT INTO sys.columns VALUES
 (101, 'CustomerId', 1, 56, 56, 4, 10, 0, NULL, 0, 0, 0, 1, 0, 0),
 (101, 'Name', 2, 231, 231, 200, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 0, 1, 0, 0, 0, 0),
 (101, 'Phone', 3, 231, 257, 40, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 1, 1, 0, 0, 0, 0),
 (101, 'CreatedOn', 4, 61, 61, 8, 23, 3, NULL, 0, 0, 0, 0, 0, 103),
 (101, 'Rating', 5, 48, 48, 1, 3, 0, NULL, 1, 0, 0, 0, 0, 0),
 (105, 'OrderId', 1, 56, 56, 4, 10, 0, NULL, 0, 0, 0, 1, 0, 0),
 (105, 'CustomerId', 2, 56, 56, 4, 10, 0, NULL, 0, 0, 0, 0, 0, 0),
 (105, 'OrderDate', 3, 61, 61, 8, 23, 3, NULL, 0, 0, 0, 0, 0, 0),
 (105, 'Total', 4, 60, 60, 8, 19, 4, NULL, 0, 0, 0, 0, 0, 0),
 (109, 'CustomerName', 1, 231, 231, 200, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 0, 1, 0, 0, 0, 0),
 (109, 'OrderCount', 2, 56, 56, 4, 10, 0, NULL, 1, 0, 0, 0, 0, 0),
 (113, 'OrderId', 1, 56, 56, 4, 10, 0, NULL, 0, 0, 0, 0, 0, 0),
 (113, 'Total', 2, 60, 60, 8, 19, 4, NULL, 0, 0, 0, 0, 0, 0);

CREATE TABLE sys.default_constraints (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int,
 type char(2) COLLATE RTRIM, type_desc nvarchar(60), create_date datetime, modify_date datetime, is_ms_shipped bit, is_published bit,
 is_schema_published bit, parent_column_id int, definition nvarchar(4000), is_system_named bit);
INSERT INTO sys.default_constraints VALUES
 ('DF_Customer_CreatedOn', 103, NULL, 1, 101, 'D ', 'DEFAULT_CONSTRAINT', '2010-06-01 09:31:00', '2010-06-01 09:31:00', 0, 0, 0, 4, '(getdate())', 0);

CREATE TABLE sys.check_constraints (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int,
 type char(2) COLLATE RTRIM, type_desc nvarchar(60), create_date datetime, modify_date datetime, is_ms_shipped bit, is_published bit,
 is_schema_published bit, is_disabled bit, is_not_for_replication bit, is_not_trusted bit, parent_column_id int,
 definition nvarchar(4000), uses_database_collation bit, is_system_named bit);
INSERT INTO sys.check_constraints VALUES
 ('CK_Customer_Rating', 104, NULL, 1, 101, 'C ', 'CHECK_CONSTRAINT', '2010-06-01 09:31:00', '2010-06-01 09:31:00', 0, 0, 0, 0, 0, 0, 5, '([Rating]>=(1) AND [Rating]<=(5))', 1, 0);

CREATE TABLE sys.indexes (object_id int, name sysname, index_id int, type tinyint, type_desc nvarchar(60), is_unique bit,
 data_space_id int, ignore_dup_key bit, is_primary_key bit, is_unique_constraint bit, fill_factor tinyint, is_padded bit,
 is_disabled bit, is_hypothetical bit, allow_row_locks bit, allow_page_locks bit);
INSERT INTO sys.indexes VALUES
 (101, 'PK_Customer', 1, 1, 'CLUSTERED', 1, 1, 0, 1, 0, 0, 0, 0, 0, 1, 1),
 (101, 'IX_Customer_Name', 2, 2, 'NONCLUSTERED', 0, 1, 0, 0, 0, 90, 0, 0, 0, 1, 1),
 (105, 'PK_Order', 1, 1, 'CLUSTERED', 1, 1, 0, 1, 0, 0, 0, 0, 0, 1, 1),
 (105, 'IX_Order_Date', 2, 2, 'NONCLUSTERED', 0, 1, 0, 0, 0, 0, 0, 0, 0, 1, 0);

CREATE TABLE sys.index_columns (object_id int, index_id int, index_column_id int, column_id int, key_ordinal tinyint,
 partition_ordinal tinyint, is_descending_key bit, is_included_column bit);
INSERT INTO sys.index_columns VALUES
 (101, 1, 1, 1, 1, 0, 0, 0), (101, 2, 1, 2, 1, 0, 0, 0),
 (105, 1, 1, 1, 1, 0, 0, 0), (105, 2, 1, 3, 1, 0, 1, 0), (105, 2, 2, 4, 0, 0, 0, 1);

CREATE TABLE sys.foreign_keys (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int,
 type char(2) COLLATE RTRIM, type_desc nvarchar(60), create_date datetime, modify_date datetime, is_ms_shipped bit, is_published bit,
 is_schema_published bit, referenced_object_id int, key_index_id int, is_disabled bit, is_not_for_replication bit,
 is_not_trusted bit, delete_referential_action tinyint, delete_referential_action_desc nvarchar(60),
 update_referential_action tinyint, update_referential_action_desc nvarchar(60), is_system_named bit);
INSERT INTO sys.foreign_keys VALUES
 ('FK_Order_Customer', 107, NULL, 5, 105, 'F ', 'FOREIGN_KEY_CONSTRAINT', '2010-06-01 09:32:00', '2010-06-01 09:32:00', 0, 0, 0, 101, 1, 0, 0, 0, 1, 'CASCADE', 0, 'NO_ACTION', 0);

CREATE TABLE sys.foreign_key_columns (constraint_object_id int, constraint_column_id int, parent_object_id int,
 parent_column_id int, referenced_object_id int, referenced_column_id int);
INSERT INTO sys.foreign_key_columns VALUES (107, 1, 105, 2, 101, 1);

CREATE TABLE sys.parameters (object_id int, name sysname, parameter_id int, system_type_id tinyint, user_type_id int,
 max_length smallint, precision tinyint, scale tinyint, is_output bit, is_cursor_ref bit, has_default_value bit,
 is_xml_document bit, default_value sql_variant, xml_collection_id int, is_readonly bit);
INSERT INTO sys.parameters VALUES
 (110, '@CustomerId', 1, 56, 56, 4, 10, 0, 0, 0, 0, 0, NULL, 0, 0),
 (111, '@CustomerId', 1, 56, 56, 4, 10, 0, 0, 0, 0, 0, NULL, 0, 0),
 (111, '@Total', 2, 60, 60, 8, 19, 4, 0, 0, 0, 0, NULL, 0, 0),
 (111, '@OrderId', 3, 56, 56, 4, 10, 0, 1, 0, 0, 0, NULL, 0, 0),
 (112, '', 0, 60, 60, 8, 19, 4, 1, 0, 0, 0, NULL, 0, 0),
 (112, '@OrderId', 1, 56, 56, 4, 10, 0, 0, 0, 0, 0, NULL, 0, 0),
 (113, '@CustomerId', 1, 56, 56, 4, 10, 0, 0, 0, 0, 0, NULL, 0, 0);

CREATE TABLE sys.triggers (name sysname, object_id int, parent_class tinyint, parent_class_desc nvarchar(60), parent_id int,
 type char(2) COLLATE RTRIM, type_desc nvarchar(60), create_date datetime, modify_date datetime, is_ms_shipped bit, is_disabled bit,
 is_not_for_replication bit, is_instead_of_trigger bit);
INSERT INTO sys.triggers VALUES
 ('trOrder_Insert', 108, 1, 'OBJECT_OR_COLUMN', 105, 'TR', 'SQL_TRIGGER', '2010-06-01 09:33:00', '2010-06-01 09:33:00', 0, 0, 0, 0),
 ('trSchemaChanges', 114, 0, 'DATABASE', 0, 'TR', 'SQL_TRIGGER', '2010-06-04 08:00:00', '2010-06-04 08:00:00', 0, 1, 0, 0);

CREATE TABLE sys.trigger_events (object_id int, type int, type_desc nvarchar(60), is_first bit, is_last bit,
 event_group_type int, event_group_type_desc nvarchar(60), is_trigger_event bit);
INSERT INTO sys.trigger_events VALUES (108, 1, 'INSERT', 0, 0, NULL, NULL, 1), (108, 2, 'UPDATE', 0, 0, NULL, NULL, 1);

CREATE TABLE sys.sql_modules (object_id int, definition nvarchar(-1), uses_ansi_nulls bit, uses_quoted_identifier bit,
 is_schema_bound bit, uses_database_collation bit, is_recompiled bit, null_on_null_input bit, execute_as_principal_id int);
INSERT INTO sys.sql_modules VALUES
 (108, replace('CREATE TRIGGER Sales.trOrder_Insert ON Sales.[Order] AFTER INSERT, UPDATE
AS
BEGIN
    SET NOCOUNT ON;
    -- Orders must not be dated in the future.
    IF EXISTS (SELECT * FROM inserted WHERE OrderDate > GETDATE())
        RAISERROR(''Order date in the future'', 16, 1);
END', char(10), char(13, 10)), 1, 1, 0, 0, 0, 0, NULL),
 (114, replace('CREATE TRIGGER trSchemaChanges ON DATABASE FOR DDL_TABLE_EVENTS
AS
    PRINT ''Table changed''', char(10), char(13, 10)), 1, 1, 0, 0, 0, 0, NULL);

CREATE TABLE sys.system_sql_modules (object_id int, definition nvarchar(-1), uses_ansi_nulls bit, uses_quoted_identifier bit,
 is_schema_bound bit, uses_database_collation bit, is_recompiled bit, null_on_null_input bit, execute_as_principal_id int);

CREATE TABLE sys.syscomments (id int, number smallint, colid smallint, status smallint, texttype smallint, language smallint,
 encrypted bit, compressed bit, text nvarchar(4000));
INSERT INTO sys.syscomments VALUES
 (109, 1, 1, 0, 2, 0, 0, 0, replace('CREATE VIEW dbo.vCustomerOrders
AS
SELECT c.Name AS CustomerName, COUNT(o.OrderId) AS OrderCount
FROM dbo.Customer c
LEFT JOIN Sales.[Order] o ON o.CustomerId = c.CustomerId
GROUP BY c.Name
', char(10), char(13, 10))),
 (110, 1, 1, 0, 2, 0, 0, 0, replace('/* Returns one customer. */
CREATE PROCEDURE dbo.GetCustomer @CustomerId int
AS
    SELECT CustomerId, Name, Phone FROM dbo.Customer WHERE CustomerId = @CustomerId
', char(10), char(13, 10))),
 (111, 1, 1, 0, 2, 0, 0, 0, replace('CREATE PROCEDURE Sales.AddOrder @CustomerId int, @Total money, @OrderId int OUTPUT
AS
BEGIN
    INSERT INTO Sales.[Order] (CustomerId, OrderDate, Total) VALUES (@CustomerId, GETDATE(), @Total);
', char(10), char(13, 10))),
 (111, 1, 2, 0, 2, 0, 0, 0, replace('    SET @OrderId = SCOPE_IDENTITY();
END
', char(10), char(13, 10))),
 (112, 1, 1, 0, 2, 0, 0, 0, replace('CREATE FUNCTION dbo.OrderTotal (@OrderId int) RETURNS money
AS
BEGIN
    RETURN (SELECT Total FROM Sales.[Order] WHERE OrderId = @OrderId)
END
', char(10), char(13, 10))),
 (113, 1, 1, 0, 2, 0, 0, 0, replace('CREATE FUNCTION dbo.CustomerOrders (@CustomerId int)
RETURNS @Orders TABLE (OrderId int NOT NULL, Total money NOT NULL)
AS
BEGIN
    INSERT INTO @Orders SELECT OrderId, Total FROM Sales.[Order] WHERE CustomerId = @CustomerId
    RETURN
END
', char(10), char(13, 10)));

CREATE TABLE sys.extended_properties (class tinyint, class_desc nvarchar(60), major_id int, minor_id int, name sysname, value sql_variant);
INSERT INTO sys.extended_properties VALUES
 (0, 'DATABASE', 0, 0, 'MS_Description', 'Orders taken by the shop.'),
 (3, 'SCHEMA', 5, 0, 'MS_Description', 'Everything about orders.'),
 (1, 'OBJECT_OR_COLUMN', 101, 0, 'MS_Description', 'People who buy from us.'),
 (1, 'OBJECT_OR_COLUMN', 101, 2, 'MS_Description', 'Full name of the customer.'),
 (7, 'INDEX', 101, 2, 'MS_Description', 'Finds customers by name.'),
 (1, 'OBJECT_OR_COLUMN', 110, 0, 'MS_Description', 'Reads one customer.'),
 (2, 'PARAMETER', 110, 1, 'MS_Description', 'The customer to read.');

CREATE TABLE sys.dm_db_partition_stats (partition_id bigint, object_id int, index_id int, partition_number int,
 in_row_data_page_count bigint, used_page_count bigint, reserved_page_count bigint, row_count bigint);
INSERT INTO sys.dm_db_partition_stats VALUES
 (72057594038976512, 101, 1, 1, 3, 5, 9, 120), (72057594039042048, 101, 2, 1, 1, 2, 9, 120),
 (72057594039107584, 105, 1, 1, 12, 14, 17, 1500), (72057594039173120, 105, 2, 1, 5, 6, 9, 1500);

CREATE TABLE sys.database_files (file_id int, type tinyint, type_desc nvarchar(60), name sysname, physical_name nvarchar(260), size int);
INSERT INTO sys.database_files VALUES (1, 0, 'ROWS', 'Sales', 'D:\Data\Sales.mdf', 288), (2, 1, 'LOG', 'Sales_log', 'D:\Data\Sales_log.ldf', 72);
