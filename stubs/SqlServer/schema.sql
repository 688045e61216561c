-- Tables of the host database that the parts' SQL uses (only those columns), and the seed rows the jobs need.
-- Run by the SQL Server stand-in when it creates a new folder.
CREATE TABLE FMK.IDGeneration ( TableName NVARCHAR(128) PRIMARY KEY, LastId INT NOT NULL );
CREATE TABLE FMK.NumberedEntity ( EntityFullName NVARCHAR(256) PRIMARY KEY, Method INT NOT NULL, StartValue INT NULL, ApplyProperty1 BIT NOT NULL, ApplyProperty2 BIT NOT NULL, ApplyProperty3 BIT NOT NULL );
CREATE TABLE FMK.FiscalYear ( FiscalYearId INT PRIMARY KEY, Title NVARCHAR(100) NULL, StartDate DATETIME NULL, EndDate DATETIME NULL );

CREATE TABLE ACC.Account ( AccountId INT PRIMARY KEY, ParentAccountRef INT NULL, Type INT NOT NULL, Code NVARCHAR(50) NULL, Title NVARCHAR(250) NULL, IsActive BIT NOT NULL );
CREATE TABLE ACC.DL ( DLId INT PRIMARY KEY, Code NVARCHAR(50) NOT NULL, Title NVARCHAR(250) NULL, Title_En NVARCHAR(250) NULL, Type INT NULL, Version INT NULL, Creator INT NULL, CreationDate DATETIME NULL, LastModifier INT NULL, LastModificationDate DATETIME NULL, IsActive BIT NULL );
CREATE TABLE ACC.Voucher ( VoucherId INT PRIMARY KEY, Number INT NOT NULL, Date DATETIME NOT NULL, ReferenceNumber INT NULL, SecondaryNumber INT NULL, State INT NULL, Type INT NULL, FiscalYearRef INT NULL, Description NVARCHAR(500) NULL, Description_En NVARCHAR(500) NULL, Version INT NULL, Creator INT NULL, CreationDate DATETIME NULL, LastModifier INT NULL, LastModificationDate DATETIME NULL, DailyNumber INT NULL, IssuerSystem INT NULL, IsMerged BIT NULL, MergedIssuerSystem INT NULL );
CREATE TABLE ACC.VoucherItem ( VoucherItemId INT PRIMARY KEY, VoucherRef INT NOT NULL, RowNumber INT NOT NULL, AccountSLRef INT NOT NULL, DLRef INT NULL, Debit DECIMAL(18,4) NULL, Credit DECIMAL(18,4) NULL, CurrencyRef INT NULL, CurrencyRate DECIMAL(18,4) NULL, CurrencyDebit DECIMAL(18,4) NULL, CurrencyCredit DECIMAL(18,4) NULL, TrackingNumber NVARCHAR(50) NULL, TrackingDate DATETIME NULL, IssuerEntityName NVARCHAR(500) NOT NULL, IssuerEntityRef INT NOT NULL, Description NVARCHAR(500) NULL, Description_En NVARCHAR(500) NULL, Version INT NULL );

INSERT INTO FMK.FiscalYear ( FiscalYearId, Title, StartDate, EndDate ) VALUES ( 1, '1405', '2026-03-21', '2027-03-20' );
INSERT INTO FMK.IDGeneration ( TableName, LastId ) VALUES ( 'ACC.DL', 1 ), ( 'ACC.Voucher', 1 ), ( 'ACC.VoucherItem', 1 );
INSERT INTO ACC.Account ( AccountId, ParentAccountRef, Type, Code, Title, IsActive ) VALUES
    ( 1, NULL, 1, '1101', 'صندوق', 1 ),
    ( 2, NULL, 1, '1102', 'بانك', 1 ),
    ( 3, NULL, 2, '4101', 'فروش', 1 ),
    ( 4, NULL, 3, '2101', 'حساب‌هاي پرداختني', 0 );
INSERT INTO ACC.DL ( DLId, Code, Title, Title_En, Type, Version, Creator, CreationDate, LastModifier, LastModificationDate, IsActive ) VALUES
    ( 1, '100001', 'مشتري نمونه', 'Sample customer', 1, 1, 1, '2026-03-21', 1, '2026-03-21', 1 );
