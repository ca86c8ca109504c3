-- Test data for the SQL Server stand-in: the catalog of the SQL Server 2000 database Shop, in the
-- system tables of 2000 (sysobjects and its family), with the lookups OBJECTPROPERTY,
-- INDEXPROPERTY, INDEXKEY_PROPERTY and fn_listextendedproperty answer from.
CREATE TABLE sysusers (uid smallint, status smallint, name sysname, createdate datetime, updatedate datetime, gid smallint,
 hasdbaccess int, islogin int, issqluser int, issqlrole int);
INSERT INTO sysusers VALUES (0, 0, 'public', '2000-08-06 01:29:12', '2000-08-06 01:29:12', 0, 0, 0, 0, 1),
 (1, 2, 'dbo', '2000-08-06 01:29:12', '2004-03-15 10:00:00', 0, 1, 1, 1, 0), (2, 0, 'guest', '2000-08-06 01:29:12', '2000-08-06 01:29:12', 0, 0, 1, 1, 0),
 (5, 2, 'sales', '2004-03-15 10:05:00', '2004-03-15 10:05:00', 0, 1, 1, 1, 0);

CREATE TABLE systypes (name sysname, xtype tinyint, status tinyint, xusertype smallint, length smallint, xprec tinyint, xscale tinyint,
 tdefault int, domain int, uid smallint, variable bit, allownulls bit, collation sysname);
INSERT INTO systypes VALUES ('image', 34, 0, 34, 16, 0, 0, 0, 0, 1, 0, 1, NULL), ('text', 35, 0, 35, 16, 0, 0, 0, 0, 1, 0, 1, 'SQL_Latin1_General_CP1_CI_AS'),
 ('uniqueidentifier', 36, 0, 36, 16, 0, 0, 0, 0, 1, 0, 1, NULL), ('tinyint', 48, 0, 48, 1, 3, 0, 0, 0, 1, 0, 1, NULL),
 ('smallint', 52, 0, 52, 2, 5, 0, 0, 0, 1, 0, 1, NULL), ('int', 56, 0, 56, 4, 10, 0, 0, 0, 1, 0, 1, NULL),
 ('smalldatetime', 58, 0, 58, 4, 16, 0, 0, 0, 1, 0, 1, NULL), ('real', 59, 0, 59, 4, 24, 0, 0, 0, 1, 0, 1, NULL),
 ('money', 60, 0, 60, 8, 19, 4, 0, 0, 1, 0, 1, NULL), ('datetime', 61, 0, 61, 8, 23, 3, 0, 0, 1, 0, 1, NULL),
 ('float', 62, 0, 62, 8, 53, 0, 0, 0, 1, 0, 1, NULL), ('ntext', 99, 0, 99, 16, 0, 0, 0, 0, 1, 0, 1, 'SQL_Latin1_General_CP1_CI_AS'),
 ('bit', 104, 0, 104, 1, 1, 0, 0, 0, 1, 0, 1, NULL), ('decimal', 106, 0, 106, 17, 38, 38, 0, 0, 1, 0, 1, NULL),
 ('numeric', 108, 0, 108, 17, 38, 38, 0, 0, 1, 0, 1, NULL), ('bigint', 127, 0, 127, 8, 19, 0, 0, 0, 1, 0, 1, NULL),
 ('varchar', 167, 0, 167, 8000, 0, 0, 0, 0, 1, 1, 1, 'SQL_Latin1_General_CP1_CI_AS'), ('char', 175, 0, 175, 8000, 0, 0, 0, 0, 1, 0, 1, 'SQL_Latin1_General_CP1_CI_AS'),
 ('nvarchar', 231, 0, 231, 8000, 0, 0, 0, 0, 1, 1, 1, 'SQL_Latin1_General_CP1_CI_AS'), ('sysname', 231, 0, 256, 256, 0, 0, 0, 0, 1, 1, 0, 'SQL_Latin1_General_CP1_CI_AS'),
 ('Code', 167, 0, 257, 10, 0, 0, 0, 0, 1, 1, 1, 'SQL_Latin1_General_CP1_CI_AS');

CREATE TABLE sysobjects (name sysname, id int, xtype char(2) COLLATE RTRIM, uid smallint, info smallint, status int, parent_obj int,
 crdate datetime, type char(2) COLLATE RTRIM, refdate datetime, category int);
INSERT INTO sysobjects VALUES
 ('Product', 1001, 'U ', 1, 0, 0, 0, '2004-03-15 10:10:00', 'U ', '2004-03-15 10:10:00', 0),
 ('PK_Product', 1002, 'PK', 1, 0, 0, 1001, '2004-03-15 10:10:00', 'K ', '2004-03-15 10:10:00', 0),
 ('DF_Product_Price', 1003, 'D ', 1, 3, 0, 1001, '2004-03-15 10:10:00', 'D ', '2004-03-15 10:10:00', 0),
 ('CK_Product_Price', 1004, 'C ', 1, 3, 0, 1001, '2004-03-15 10:10:00', 'C ', '2004-03-15 10:10:00', 0),
 ('Orders', 1005, 'U ', 5, 0, 0, 0, '2004-03-15 10:11:00', 'U ', '2004-03-15 10:11:00', 0),
 ('PK_Orders', 1006, 'PK', 5, 0, 0, 1005, '2004-03-15 10:11:00', 'K ', '2004-03-15 10:11:00', 0),
 ('FK_Orders_Product', 1007, 'F ', 5, 0, 0, 1005, '2004-03-15 10:11:00', 'F ', '2004-03-15 10:11:00', 0),
 ('trOrders', 1008, 'TR', 5, 0, 0, 1005, '2004-03-15 10:12:00', 'TR', '2004-03-16 09:00:00', 0),
 ('vProducts', 1009, 'V ', 1, 0, 0, 0, '2004-03-15 10:13:00', 'V ', '2004-03-15 10:13:00', 0),
 ('ListProducts', 1010, 'P ', 1, 0, 0, 0, '2004-03-15 10:14:00', 'P ', '2004-03-15 10:14:00', 0),
 ('PriceWithTax', 1011, 'FN', 1, 0, 0, 0, '2004-03-15 10:15:00', 'FN', '2004-03-15 10:15:00', 0),
 ('dtproperties', 1012, 'U ', 1, 0, 0, 0, '2000-08-06 01:40:00', 'U ', '2000-08-06 01:40:00', 2);

CREATE TABLE syscomments (id int, number smallint, colid smallint, status smallint, texttype smallint, language smallint,
 encrypted bit, compressed bit, text nvarchar(4000));
INSERT INTO syscomments VALUES
 (1003, 0, 1, 0, 2, 0, 0, 0, '(0)'), (1004, 0, 1, 0, 2, 0, 0, 0, '([Price] >= 0)'),
 (1008, 0, 1, 0, 2, 0, 0, 0, replace('CREATE TRIGGER sales.trOrders ON sales.Orders FOR DELETE
AS
', char(10), char(13, 10))),
 (1008, 0, 2, 0, 2, 0, 0, 0, replace('    RAISERROR(''Orders are kept'', 16, 1)
', char(10), char(13, 10))),
 (1009, 0, 1, 0, 2, 0, 0, 0, replace('CREATE VIEW dbo.vProducts
AS
SELECT Code, Price FROM dbo.Product
', char(10), char(13, 10))),
 (1010, 1, 1, 0, 2, 0, 0, 0, replace('CREATE PROCEDURE dbo.ListProducts @MinPrice money
AS
    SELECT * FROM dbo.Product ', char(10), char(13, 10))),
 (1010, 1, 2, 0, 2, 0, 0, 0, 'WHERE Price >= @MinPrice'),
 (1011, 0, 1, 0, 2, 0, 0, 0, replace('CREATE FUNCTION dbo.PriceWithTax (@Price money) RETURNS money
AS
BEGIN
    RETURN @Price * 1.2
END', char(10), char(13, 10)));

CREATE TABLE syscolumns (name sysname, id int, xtype tinyint, xusertype smallint, length smallint, xprec tinyint, xscale tinyint,
 colid smallint, cdefault int, number smallint, colorder smallint, status tinyint, iscomputed int, isoutparam int, isnullable int, collation sysname);
INSERT INTO syscolumns VALUES
 ('ProductId', 1001, 56, 56, 4, 10, 0, 1, 0, 0, 1, 0, 0, 0, 0, NULL),
 ('Code', 1001, 167, 257, 10, 0, 0, 2, 0, 0, 2, 8, 0, 0, 1, 'SQL_Latin1_General_CP1_CI_AS'),
 ('Price', 1001, 60, 60, 8, 19, 4, 3, 1003, 0, 3, 0, 0, 0, 0, NULL),
 ('OrderId', 1005, 56, 56, 4, 10, 0, 1, 0, 0, 1, 128, 0, 0, 0, NULL),
 ('ProductId', 1005, 56, 56, 4, 10, 0, 2, 0, 0, 2, 0, 0, 0, 0, NULL),
 ('Quantity', 1005, 52, 52, 2, 5, 0, 3, 0, 0, 3, 0, 0, 0, 1, NULL),
 ('Code', 1005, 167, 257, 10, 0, 0, 4, 0, 0, 4, 8, 0, 0, 0, 'SQL_Latin1_General_CP1_CI_AS'),
 ('Code', 1009, 167, 257, 10, 0, 0, 1, 0, 0, 1, 8, 0, 0, 1, 'SQL_Latin1_General_CP1_CI_AS'),
 ('Price', 1009, 60, 60, 8, 19, 4, 2, 0, 0, 2, 0, 0, 0, 0, NULL),
 ('@MinPrice', 1010, 60, 60, 8, 19, 4, 1, 0, 1, 1, 0, 0, 0, 1, NULL),
 ('', 1011, 60, 60, 8, 19, 4, 0, 0, 0, 0, 0, 0, 1, 1, NULL),
 ('@Price', 1011, 60, 60, 8, 19, 4, 1, 0, 0, 1, 0, 0, 0, 1, NULL),
 ('property', 1012, 167, 167, 64, 0, 0, 1, 0, 0, 1, 8, 0, 0, 0, 'SQL_Latin1_General_CP1_CI_AS');

CREATE TABLE sysindexes (id int, status int, indid smallint, dpages int, reserved int, used int, rowcnt bigint, name sysname, rows int);
INSERT INTO sysindexes VALUES
 (1001, 2066, 1, 2, 4, 3, 10, 'PK_Product', 10), (1001, 10485856, 3, 0, 0, 0, 0, '_WA_Sys_00000002_0F975522', 0),
 (1005, 16, 1, 5, 8, 6, 200, 'IX_Orders_Product', 200), (1005, 2066, 2, 1, 2, 2, 200, 'PK_Orders', 200),
 (1012, 0, 0, 1, 2, 2, 3, 'dtproperties', 3);

CREATE TABLE sysindexkeys (id int, indid smallint, colid smallint, keyno smallint);
INSERT INTO sysindexkeys VALUES (1001, 1, 1, 1), (1001, 1, 2, 2), (1005, 1, 2, 1), (1005, 2, 1, 1);

CREATE TABLE sysforeignkeys (constid int, fkeyid int, rkeyid int, fkey smallint, rkey smallint, keyno smallint);
INSERT INTO sysforeignkeys VALUES (1007, 1005, 1001, 2, 1, 1), (1007, 1005, 1001, 4, 2, 2);

CREATE TABLE sysfiles (fileid smallint, groupid smallint, size int, maxsize int, growth int, status int, name nchar(128), filename nchar(260));
INSERT INTO sysfiles VALUES (1, 1, 160, -1, 10, 2, 'Shop_Data', 'C:\MSSQL\Data\Shop.mdf'), (2, 0, 64, -1, 10, 66, 'Shop_Log', 'C:\MSSQL\Data\Shop_log.ldf');

CREATE TABLE objectproperty (id int, property sysname, value int);
INSERT INTO objectproperty VALUES (1001, 'IsMSShipped', 0), (1005, 'IsMSShipped', 0), (1009, 'IsMSShipped', 0), (1010, 'IsMSShipped', 0),
 (1011, 'IsMSShipped', 0), (1002, 'IsMSShipped', 0), (1006, 'IsMSShipped', 0), (1012, 'IsMSShipped', 1);
CREATE TABLE indexproperty (id int, indexname sysname, property sysname, value int);
INSERT INTO indexproperty VALUES (1001, '_WA_Sys_00000002_0F975522', 'IsStatistics', 1);
CREATE TABLE indexkey_property (id int, indid smallint, colid smallint, property sysname, value int);
INSERT INTO indexkey_property VALUES (1005, 1, 2, 'IsDescending', 1), (1005, 2, 1, 'IsDescending', 1);

CREATE TABLE extendedproperty (level0type varchar(128), level0name sysname, level1type varchar(128), level1name sysname,
 level2type varchar(128), level2name sysname, name sysname, value sql_variant);
INSERT INTO extendedproperty VALUES
 ('TYPE', 'Code', NULL, NULL, NULL, NULL, 'MS_Description', 'Product code'),
 ('USER', 'dbo', 'TABLE', 'Product', NULL, NULL, 'MS_Description', 'Things we sell'),
 ('USER', 'dbo', 'TABLE', 'Product', 'COLUMN', 'Price', 'MS_Description', 'Price in euros'),
 ('USER', 'sales', 'TABLE', 'Orders', 'INDEX', 'IX_Orders_Product', 'MS_Description', 'Orders by product'),
 ('USER', 'dbo', 'PROCEDURE', 'ListProducts', NULL, NULL, 'MS_Description', 'Lists products');
