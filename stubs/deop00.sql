-- Stand-in for the dealer system's database: the two tables that the SuSa and Stat queries of
-- stubs/config/seldavio.xml read. stubs/start.sh loads their rows from the CSV files beside it.
CREATE SCHEMA dbo;

CREATE TABLE dbo.ACCT_BALANCE (
    ACCT_NO varchar(20) NOT NULL,
    DEBIT_AMOUNT numeric(15, 2) NOT NULL,
    CREDIT_AMOUNT numeric(15, 2) NOT NULL,
    DEBIT_QUANTITY integer NOT NULL,
    CREDIT_QUANTITY integer NOT NULL,
    DEPARTMENT varchar(10) NOT NULL,
    BOOKKEEP_PERIOD integer NOT NULL
);

CREATE TABLE dbo.ACCOUNT_INFO (
    ACCT_NR varchar(20) PRIMARY KEY,
    TYPE_ACCTT varchar(2) NOT NULL
);
