-- Test data for the SQL Server stand-in: the SQL Server 2000 database Archive, made and never filled,
-- with the system tables of Shop.sql and no objects of its own.
CREATE TABLE sysusers (uid smallint, status smallint, name sysname, createdate datetime, updatedate datetime, gid smallint,
 hasdbaccess int, islogin int, issqluser int, issqlrole int);
INSERT INTO sysusers VALUES (0, 0, 'public', '2000-08-06 01:29:12', '2000-08-06 01:29:12', 0, 0, 0, 0, 1),
 (1, 2, 'dbo', '2000-08-06 01:29:12', '2005-01-10 09:00:00', 0, 1, 1, 1, 0), (2, 0, 'guest', '2000-08-06 01:29:12', '2000-08-06 01:29:12', 0, 0, 1, 1, 0);
CREATE TABLE systypes (name sysname, xtype tinyint, status tinyint, xusertype smallint, length smallint, xprec tinyint, xscale tinyint,
 tdefault int, domain int, uid smallint, variable bit, allownulls bit, collation sysname);
CREATE TABLE sysobjects (name sysname, id int, xtype char(2) COLLATE RTRIM, uid smallint, info smallint, status int, parent_obj int,
 crdate datetime, type char(2) COLLATE RTRIM, refdate datetime, category int);
CREATE TABLE syscomments (id int, number smallint, colid smallint, status smallint, texttype smallint, language smallint,
 encrypted bit, compressed bit, text nvarchar(4000));
CREATE TABLE syscolumns (name sysname, id int, xtype tinyint, xusertype smallint, length smallint, xprec tinyint, xscale tinyint,
 colid smallint, cdefault int, number smallint, colorder smallint, status tinyint, iscomputed int, isoutparam int, isnullable int, collation sysname);
CREATE TABLE sysindexes (id int, status int, indid smallint, dpages int, reserved int, used int, rowcnt bigint, name sysname, rows int);
CREATE TABLE sysindexkeys (id int, indid smallint, colid smallint, keyno smallint);
CREATE TABLE sysforeignkeys (constid int, fkeyid int, rkeyid int, fkey smallint, rkey smallint, keyno smallint);
CREATE TABLE sysfiles (fileid smallint, groupid smallint, size int, maxsize int, growth int, status int, name nchar(128), filename nchar(260));
INSERT INTO sysfiles VALUES (1, 1, 96, -1, 10, 2, 'Archive_Data', 'C:\MSSQL\Data\Archive.mdf'), (2, 0, 64, -1, 10, 66, 'Archive_Log', 'C:\MSSQL\Data\Archive_log.ldf');
CREATE TABLE objectproperty (id int, property sysname, value int);
CREATE TABLE indexproperty (id int, indexname sysname, property sysname, value int);
CREATE TABLE indexkey_property (id int, indid smallint, colid smallint, property sysname, value int);
CREATE TABLE extendedproperty (level0type varchar(128), level0name sysname, level1type varchar(128), level1name sysname,
 level2type varchar(128), level2name sysname, name sysname, value sql_variant);
