-- Schema and sample data of the price page's database.
DROP DATABASE IF EXISTS pos;
CREATE DATABASE pos CHARACTER SET utf8mb4;
USE pos;

CREATE TABLE ProgramPropertyValue (
    ProgramTypeID INT NOT NULL,
    PropertyID INT NOT NULL,
    KeyID INT NOT NULL,
    PropertyValue VARCHAR(50) NOT NULL,
    PRIMARY KEY (ProgramTypeID, PropertyID, KeyID)
);

CREATE TABLE property (
    DateFormat VARCHAR(20) NOT NULL,
    CurrencyFormat VARCHAR(20) NOT NULL
);

CREATE TABLE productgroup (
    ProductGroupID INT NOT NULL PRIMARY KEY,
    ProductGroupCode VARCHAR(20) NOT NULL,
    ProductGroupName VARCHAR(100) NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE productdept (
    ProductDeptID INT NOT NULL PRIMARY KEY,
    ProductGroupID INT NOT NULL,
    ProductDeptCode VARCHAR(20) NOT NULL,
    ProductDeptName VARCHAR(100) NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE products (
    ProductID INT NOT NULL PRIMARY KEY,
    ProductDeptID INT NOT NULL,
    ProductCode VARCHAR(20) NOT NULL,
    ProductName VARCHAR(100) NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0,
    UpdateDate DATETIME NULL
);

CREATE TABLE productpricegroup (
    PriceGroupID INT NOT NULL PRIMARY KEY,
    PriceGroupName VARCHAR(100) NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE productpricegroupdate (
    PriceGroupDateID INT NOT NULL PRIMARY KEY,
    FromDate DATE NOT NULL,
    ToDate DATE NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE salemode (
    SaleModeID INT NOT NULL PRIMARY KEY,
    SaleModeName VARCHAR(50) NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE productpricegroupdata (
    PriceGroupDateID INT NOT NULL,
    PriceGroupID INT NOT NULL,
    ProductPriceID INT NOT NULL,
    ProductID INT NOT NULL,
    ProductPrice DECIMAL(18,2) NULL,
    MainPrice TINYINT NOT NULL DEFAULT 1,
    SaleMode INT NOT NULL,
    PriceRemark VARCHAR(255) NULL,
    PrepaidPrice DECIMAL(18,2) NOT NULL DEFAULT 0,
    AddingFromBranch INT NOT NULL DEFAULT 0,
    PRIMARY KEY (ProductPriceID)
);

-- PropertyValue: 0 closes the page, 1 limits it to sale mode 1, any other value opens it for all sale modes.
INSERT INTO ProgramPropertyValue VALUES (2, 14, 1, '2');

INSERT INTO property VALUES ('dd/MM/yyyy', '#,##0.00');

INSERT INTO productgroup VALUES
    (1, 'FD', 'Food', 0),
    (2, 'BV', 'Beverage', 0);

INSERT INTO productdept VALUES
    (1, 1, 'FD01', 'Rice', 0),
    (2, 1, 'FD02', 'Noodle', 0),
    (3, 2, 'BV01', 'Coffee', 0);

INSERT INTO products VALUES
    (1, 1, 'P001', 'Fried Rice', 0, NULL),
    (2, 2, 'P002', 'Pad Thai', 0, NULL),
    (3, 3, 'P003', 'Latte', 0, NULL),
    (4, 3, 'P004', 'Americano', 0, NULL);

INSERT INTO productpricegroup VALUES
    (1, 'Normal', 0),
    (2, 'Member', 0);

INSERT INTO productpricegroupdate VALUES
    (1, '2026-01-01', '2026-06-30', 0),
    (2, '2026-07-01', '2026-12-31', 0);

INSERT INTO salemode VALUES
    (1, 'Eat In', 0),
    (2, 'Take Away', 0);

INSERT INTO productpricegroupdata VALUES
    (1, 1, 1, 1, 50.00, 1, 1, NULL, 0, 0),
    (1, 1, 2, 1, 55.00, 1, 2, NULL, 0, 0),
    (1, 1, 3, 2, 60.00, 1, 1, NULL, 0, 0),
    (1, 1, 4, 3, 1250.50, 1, 1, NULL, 0, 0),
    (1, 1, 5, 4, NULL, 1, 1, NULL, 0, 0),
    (1, 2, 6, 1, 45.00, 1, 1, NULL, 0, 0),
    (2, 1, 7, 1, 52.00, 1, 1, NULL, 0, 0);

CREATE USER IF NOT EXISTS 'pos'@'localhost' IDENTIFIED BY 'pos';
CREATE USER IF NOT EXISTS 'pos'@'127.0.0.1' IDENTIFIED BY 'pos';
GRANT ALL ON pos.* TO 'pos'@'localhost', 'pos'@'127.0.0.1';
