-- Stand-in of the PriveBex SQL Server database, on PostgreSQL: the tables, procedures and functions
-- that the payroll extension reads, in schema dbo, with a few sample rows.
CREATE SCHEMA dbo;
SET search_path = dbo;

CREATE TABLE UserToken (Token varchar(64) PRIMARY KEY, UserName varchar(50) NOT NULL);
CREATE TABLE PHRPA0002 (EmployeeID varchar(18), PayrollGroup varchar(8), StartDate varchar(8), EndDate varchar(8));
CREATE TABLE PHRPA0003 (EmployeeID varchar(18), StartDate varchar(8), EndDate varchar(8),
    PayrollType varchar(8), PayrollArea varchar(8), PayrollClass varchar(8), PayrollGrade varchar(8));
CREATE TABLE PYWAGETYPEAUTH (UserName varchar(50), PayrollType varchar(8), PayrollArea varchar(8), PayrollClass varchar(8),
    PayrollGrade varchar(8), WageType varchar(8), WageTypeName varchar(50), Irregular boolean NOT NULL);

-- The user's wage types for the payroll attributes: the regular ones, or the irregular ones.
CREATE FUNCTION PDSPYWAGETYPEAUTH(varchar, varchar, varchar, varchar, varchar, irregular boolean = false)
RETURNS TABLE (WageType varchar, WageTypeName varchar) LANGUAGE sql STABLE AS $$
    SELECT a.WageType, a.WageTypeName FROM dbo.PYWAGETYPEAUTH a
    WHERE a.UserName = $1 AND a.PayrollType = $2 AND a.PayrollArea = $3 AND a.PayrollClass = $4
        AND a.PayrollGrade = $5 AND a.Irregular = $6
    ORDER BY a.WageType
$$;

CREATE FUNCTION PDSPYWAGETYPEIRREGULARAUTH(varchar, varchar, varchar, varchar, varchar)
RETURNS TABLE (WageType varchar, WageTypeName varchar) LANGUAGE sql STABLE AS $$
    SELECT * FROM dbo.PDSPYWAGETYPEAUTH($1, $2, $3, $4, $5, true)
$$;

CREATE FUNCTION GETDATE() RETURNS timestamp LANGUAGE sql STABLE AS $$ SELECT localtimestamp $$;

-- format as in to_char, any case: 'yyyymmdd' gives 20261211
CREATE FUNCTION fn_formatdatetime(timestamp, varchar) RETURNS varchar LANGUAGE sql IMMUTABLE AS $$ SELECT to_char($1, upper($2)) $$;

INSERT INTO UserToken VALUES ('demo-token', 'payroll.admin');
INSERT INTO PHRPA0002 VALUES
    ('E001', 'G1', '20000101', '99991231'),
    ('E002', 'G1', '20000101', '99991231'),
    ('E003', 'G1', '20000101', '20201231'),
    ('E004', 'G2', '20000101', '99991231'),
    ('E009', 'G1', '20000101', '99991231');
INSERT INTO PHRPA0003 VALUES ('E001', '20000101', '99991231', 'M', 'TW', '01', 'A1');
INSERT INTO PYWAGETYPEAUTH VALUES
    ('payroll.admin', 'M', 'TW', '01', 'A1', '1000', 'Base salary', false),
    ('payroll.admin', 'M', 'TW', '01', 'A1', '1100', 'Meal allowance', false),
    ('payroll.admin', 'M', 'TW', '01', 'A1', '3000', 'Year-end bonus', true);
