-- Stand-in for the InsERT ERP's own tables (Subiekt GT / Navireo / Nexo): only the tables and columns that the
-- elmeTia.Utilities scripts and library read. In a real installation they belong to the host ERP and already exist.
-- Applied by the tests and the example before the AppFrame scripts (Scripts/InsERTScripts.resx). No data rows.
-- Every table is created only when it is missing, so running this batch again changes nothing.
SET NOCOUNT ON

-- Subiekt GT / Navireo operators (read by sp_uti_UserLoad and sp_usr_SyncSubiektNavireo).
IF NOT EXISTS (SELECT * FROM sysobjects WHERE name = 'pd_Uzytkownik' AND type = 'U')
CREATE TABLE pd_Uzytkownik (
    uz_Id int PRIMARY KEY,
    uz_Identyfikator varchar(20) NULL,
    uz_Nazwisko varchar(51) NULL,
    uz_Imie varchar(20) NULL,
    uz_Login varchar(50) NULL,
    uz_Haslo varchar(255) NULL,
    uz_Status bit NULL DEFAULT 1,
    uz_IdKasy int NULL,
    uz_BlokadaKasy bit NULL DEFAULT 0,
    uz_IdMagazynu int NULL,
    uz_Program int NULL,
    uz_PracaZdalna bit NULL DEFAULT 0,
    uz_IdPracownika int NULL,
    uz_IdKompozycji int NULL,
    uz_IdGrupy int NULL,
    uz_EMail varchar(255) NULL,
    uz_GaduGadu varchar(50) NULL,
    uz_Skype varchar(50) NULL
)

-- Nexo users (read by sp_usr_SyncNexo).
IF NOT EXISTS (SELECT * FROM sysobjects WHERE name = 'nx_Uzytkownik' AND type = 'U')
CREATE TABLE nx_Uzytkownik (
    Id int PRIMARY KEY,
    Symbol varchar(50) NULL,
    Imie varchar(100) NULL,
    Nazwisko varchar(100) NULL,
    Aktywny bit NULL DEFAULT 1
)

-- Company record; the licence check reads: SELECT adr_NIP FROM adr__Ewid WHERE adr_TypAdresu = 1
IF NOT EXISTS (SELECT * FROM sysobjects WHERE name = 'adr__Ewid' AND type = 'U')
CREATE TABLE adr__Ewid (
    adr_Id int IDENTITY(1,1) PRIMARY KEY,
    adr_IdObiektu int NULL,
    adr_TypAdresu int NULL,
    adr_Nazwa varchar(255) NULL,
    adr_NIP varchar(20) NULL
)
