-- ElvoNex on PostgreSQL 15: the tables the jobs in the build use, named as the code names them.
CREATE SCHEMA IF NOT EXISTS dbo;
SET search_path TO dbo;

-- SQL Server's ISNULL(a, b), which the product's SQL calls
CREATE OR REPLACE FUNCTION dbo.isnull(a anyelement, b anyelement) RETURNS anyelement
    LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE(a, b)';

-- key counters per Mandant and table (SchluesselGeneratorBasis)
CREATE TABLE dbo.schl (
    schl_mandant  smallint    NOT NULL,
    schl_tabelle  varchar(30) NOT NULL,
    schl_letzter  integer     NOT NULL,
    PRIMARY KEY (schl_mandant, schl_tabelle)
);

-- interface message log (ImprImplementation.SpeicherMeldung)
CREATE TABLE dbo.impr (
    impr_key_impr   integer PRIMARY KEY,
    impr_key_fili   integer,
    impr_kasse      smallint,
    impr_type       smallint,
    impr_status     varchar(20),
    impr_key_table  varchar(50),
    impr_tabelle    varchar(30),
    impr_text       text,
    impr_eximp_nr   integer,
    impr_datum      timestamp,
    impr_bearbeitet smallint,
    impr_xml        text
);

-- import/export protocol (ImexprImplementation.HoleAnzahl, HoleAeltesteDatum)
CREATE TABLE dbo.imexpr (
    imexpr_key_imexpr serial PRIMARY KEY,
    imexpr_type       smallint,
    imexpr_status     varchar(20),
    imexpr_datum      timestamp,
    imexpr_bearbeitet smallint NOT NULL DEFAULT 0
);

-- picture folder per dealer (BrilImplementation.SpeicherePfadFuer)
CREATE TABLE dbo.bril (
    bril_haendlerid integer PRIMARY KEY,
    bril_pfad       varchar(260),
    bril_datum      timestamp
);

-- option values by number, per Mandant and user (OptiImplementation)
CREATE TABLE dbo.opti (
    opti_mandant  smallint    NOT NULL,
    opti_option   integer     NOT NULL,
    opti_userid   varchar(30) NOT NULL DEFAULT '',
    opti_wert     varchar(255),
    opti_editdat  timestamp,
    PRIMARY KEY (opti_mandant, opti_option, opti_userid)
);
