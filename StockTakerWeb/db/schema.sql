-- StockTaker's database (PostgreSQL). Names are unquoted, so PostgreSQL folds them to lower case.
-- Sizes follow the parameters the pages give. SH_DayOfWeek counts from 0 = Sunday.

CREATE TABLE HealthFacility (
    HF_ID       varchar(7) PRIMARY KEY,
    HF_Name     varchar(50),
    HF_MifPath  varchar(100),
    HF_MofPath  varchar(100),
    HF_NprPath  varchar(100)
);

CREATE TABLE Cart (
    CT_ID           varchar(10) PRIMARY KEY,
    CT_Description  varchar(50),
    HF_ID           varchar(10) REFERENCES HealthFacility (HF_ID) ON UPDATE CASCADE
);

CREATE TABLE Schedule (
    SH_ID           serial PRIMARY KEY,
    SH_DayOfWeek    smallint,
    HF_ID           varchar(10) REFERENCES HealthFacility (HF_ID) ON UPDATE CASCADE,
    SH_Description  varchar(20)
);

CREATE TABLE ScheduleItem (
    CT_ID  varchar(10) REFERENCES Cart (CT_ID) ON UPDATE CASCADE,
    SH_ID  integer REFERENCES Schedule (SH_ID) ON DELETE CASCADE,
    PRIMARY KEY (CT_ID, SH_ID)
);

-- User names compare without regard to case, as text did on Jet, which the given SQL was written for.
CREATE COLLATION NoCase (provider = icu, locale = 'und-u-ks-level2', deterministic = false);

CREATE TABLE Users (
    UR_ID         serial PRIMARY KEY,
    UR_UserName   varchar(20) COLLATE NoCase,
    UR_Password   varchar(20),
    UR_FirstName  varchar(50),
    UR_LastName   varchar(50)
);

CREATE TABLE UserRoles (
    RL_Role  varchar(50) PRIMARY KEY
);

CREATE TABLE RoleAssignment (
    RA_UR_ID    integer REFERENCES Users (UR_ID) ON DELETE CASCADE,
    RA_RL_Role  varchar(50) REFERENCES UserRoles (RL_Role),
    PRIMARY KEY (RA_UR_ID, RA_RL_Role)
);

CREATE TABLE Department (
    DT_ID        varchar(15) PRIMARY KEY,
    DT_DeptName  varchar(50)
);

CREATE TABLE DeptPo (
    DP_PO_ID        varchar(10),
    DP_DT_ID        varchar(15) REFERENCES Department (DT_ID),
    DP_UR_ID        integer REFERENCES Users (UR_ID),
    DP_DelDate      timestamp,
    DP_Status       boolean,
    DP_SigFileName  varchar(100),
    PRIMARY KEY (DP_PO_ID, DP_DT_ID)
);

CREATE TABLE LineItem (
    LI_PO_ID     varchar(10),
    LI_DT_ID     varchar(15),
    LI_ItemNo    varchar(20),
    LI_ItemDesc  varchar(100),
    LI_Quantity  integer,
    PRIMARY KEY (LI_PO_ID, LI_DT_ID, LI_ItemNo),
    FOREIGN KEY (LI_PO_ID, LI_DT_ID) REFERENCES DeptPo (DP_PO_ID, DP_DT_ID)
);

CREATE TABLE InventoryLocations (
    Id           serial PRIMARY KEY,
    Name         varchar(50),
    Description  varchar(100),
    Exclude      boolean,
    HF_ID        varchar(7)
);

INSERT INTO UserRoles (RL_Role) VALUES ('User'), ('Manager'), ('Administrator'), ('StockReceiver'), ('NotInUse');

-- The first account: it logs in through Manage Users and creates the others.
INSERT INTO Users (UR_UserName, UR_Password) VALUES ('manager', 'manager');
INSERT INTO RoleAssignment (RA_UR_ID, RA_RL_Role)
    SELECT UR_ID, 'Manager' FROM Users WHERE UR_UserName = 'manager';
