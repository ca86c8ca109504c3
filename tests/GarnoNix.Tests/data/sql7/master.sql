-- Test data for the SQL Server stand-in: a SQL Server 7.0, which the library refuses.
CREATE TABLE syslogins (name sysname, password sysname, dbname sysname);
INSERT INTO syslogins VALUES ('scribe', 'Scribe#2008', 'master');
CREATE TABLE serverproperty (propertyname sysname, value sql_variant);
INSERT INTO serverproperty VALUES ('ProductVersion', '7.00.1063');
