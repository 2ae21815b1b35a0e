-- Schema of an ELLELIA system catalogue (SQLite), in its plainest form: exactly the tables and
-- columns that 016 (Telmelia.BIM.ELLELIA.Database, Sqlite/DataAccessorSqlite.cs) reads.
-- Declared types follow what the reader calls: INTEGER for GetInt32/GetBoolean/GetByte,
-- REAL for GetFloat, TEXT for GetString and for the GUID columns (GetGuid).
-- Text columns that the reader takes with GetString must not be NULL; Picture, PICTURE,
-- TFillings.Name, TFoils.Image and TFoils.Filename may be NULL.

-- Suites (systems) and their filters
CREATE TABLE TSystem (
    ID INTEGER PRIMARY KEY,
    RestrictionSetID INTEGER NOT NULL,
    Name TEXT NOT NULL,
    Series TEXT NOT NULL,
    Series_mime TEXT NOT NULL,
    Picture TEXT,                      -- base64 image or NULL
    IsCurtainWall INTEGER NOT NULL,    -- 0/1
    Licensing INTEGER NOT NULL,        -- LicenseMode flags: 1 Demo (Protected), 2 Licensed (Public, Default)
    Alias TEXT NOT NULL,
    Material INTEGER NOT NULL,         -- LogiKalMaterialType
    PermanentGuid TEXT NOT NULL,
    RandomGuid TEXT NOT NULL
);

CREATE TABLE GROUP_DEFINITIONS (
    ID INTEGER PRIMARY KEY,
    NAME TEXT NOT NULL,
    PICTURE TEXT                       -- base64 image or NULL
);

CREATE TABLE PARAMETER_DEFINITIONS (
    ID INTEGER PRIMARY KEY,
    NAME TEXT NOT NULL
);

CREATE TABLE PARAMETERVALUE_DEFINITIONS (
    ID INTEGER PRIMARY KEY,
    NAME TEXT NOT NULL,
    DEFINITION_ID INTEGER NOT NULL REFERENCES PARAMETER_DEFINITIONS (ID)
);

CREATE TABLE SYSTEM_GROUP_CONNECTION (
    SYSTEM_ID INTEGER NOT NULL REFERENCES TSystem (ID),
    GROUP_ID INTEGER NOT NULL REFERENCES GROUP_DEFINITIONS (ID)
);

CREATE TABLE SYSTEM_PARAMETERVALUE_CONNECTION (
    SYSTEM_ID INTEGER NOT NULL REFERENCES TSystem (ID),
    VALUE_ID INTEGER NOT NULL REFERENCES PARAMETERVALUE_DEFINITIONS (ID)
);

-- Parameters of suites and sections (one row per key and owner)
CREATE TABLE TSystemParameter (
    ID INTEGER PRIMARY KEY,
    Key INTEGER NOT NULL,              -- DatabaseParameterType
    Value TEXT NOT NULL,
    Value_mime TEXT NOT NULL,
    SystemId INTEGER NOT NULL REFERENCES TSystem (ID)
);

CREATE TABLE TSectionParameter (
    ID INTEGER PRIMARY KEY,
    Key INTEGER NOT NULL,              -- DatabaseParameterType
    Value TEXT NOT NULL,
    Value_mime TEXT NOT NULL,
    SectionId INTEGER NOT NULL REFERENCES TSection (ID)
);

-- Size limits per sash type, grouped in restriction sets
CREATE TABLE TRestrictions (
    ID INTEGER PRIMARY KEY,
    RestrictionSetID INTEGER NOT NULL,
    SashType INTEGER NOT NULL,         -- DatabaseSashType
    SubType INTEGER NOT NULL,          -- SashType
    MinimumWidth REAL NOT NULL,
    MaximumWidth REAL NOT NULL,
    MinimumHeight REAL NOT NULL,
    MaximumHeight REAL NOT NULL
);

-- Profile joints (mitre or butt connection)
CREATE TABLE CONNECTIONS (
    ID INTEGER PRIMARY KEY,
    SystemID INTEGER NOT NULL REFERENCES TSystem (ID),
    ProfileType INTEGER NOT NULL,      -- Miter.ProfileType
    InsertionType INTEGER NOT NULL,    -- Miter.InsertionType
    ConnectionType INTEGER NOT NULL,   -- Miter.ConnectionType
    PassingOrientation INTEGER NOT NULL -- Miter.PassingOrientation
);

-- Lift-and-slide variants and their sections
CREATE TABLE TVariant (
    ID INTEGER PRIMARY KEY,
    Name TEXT NOT NULL,
    SystemId INTEGER NOT NULL REFERENCES TSystem (ID)
);

CREATE TABLE TVariantRelations (
    VariantId INTEGER NOT NULL REFERENCES TVariant (ID),
    SectionId INTEGER NOT NULL REFERENCES TSection (ID)
);

-- Sash types offered by a suite: stored category and the detailed type
CREATE TABLE TUsedSashTypes (
    SystemID INTEGER NOT NULL REFERENCES TSystem (ID),
    SashType INTEGER NOT NULL,         -- DatabaseSashType
    SubType INTEGER NOT NULL           -- SashType
);

-- Sections: a profile cut with a left (1) and a right (2) side
CREATE TABLE TSection (
    ID INTEGER PRIMARY KEY,
    SystemId INTEGER NOT NULL REFERENCES TSystem (ID),
    U_Value REAL NOT NULL,
    Psi_Value REAL NOT NULL,
    Favorite INTEGER NOT NULL,         -- FavoriteType flags
    SashLeft INTEGER NOT NULL,         -- DatabaseSashType of side 1 (never 0)
    SashRight INTEGER NOT NULL,        -- DatabaseSashType of side 2 (never 0)
    Orientation INTEGER NOT NULL,      -- Alignment: 0 any, 1 vertical, 2 horizontal
    GlassZLeft REAL NOT NULL,
    GlassZRight REAL NOT NULL,
    FLZMin REAL NOT NULL,
    FLZMax REAL NOT NULL,
    BZMin REAL NOT NULL,
    BZMax REAL NOT NULL,
    FRZMin REAL NOT NULL,
    FRZMax REAL NOT NULL,
    NotToMirror INTEGER NOT NULL,      -- 0/1
    DoubleCasement INTEGER NOT NULL,   -- 0 none, 1/2 the side of the double casement
    BottomProfile INTEGER NOT NULL,    -- 0/1 flag
    Mirrored INTEGER NOT NULL,         -- 0/1
    Symmetrical INTEGER NOT NULL,      -- 0/1
    FillingLeftID INTEGER NOT NULL,    -- TFillings.ID, or 0 for none
    FillingRightID INTEGER NOT NULL,
    RailLeft INTEGER NOT NULL,
    RailRight INTEGER NOT NULL,
    RestrictionSetLeftID INTEGER NOT NULL,
    RestrictionSetRightID INTEGER NOT NULL,
    -- side widths, exterior (_A) and interior (_I): FixedLight, Extension, Line, Bottom, GlazingBead, ZeroOffset
    FL_A REAL NOT NULL, EL_A REAL NOT NULL, ER_A REAL NOT NULL, LL_A REAL NOT NULL,
    BL_A REAL NOT NULL, BR_A REAL NOT NULL, LR_A REAL NOT NULL, FR_A REAL NOT NULL,
    FL_I REAL NOT NULL, EL_I REAL NOT NULL, ER_I REAL NOT NULL, LL_I REAL NOT NULL,
    BL_I REAL NOT NULL, BR_I REAL NOT NULL, LR_I REAL NOT NULL, FR_I REAL NOT NULL,
    ZeroOffsetLA REAL NOT NULL, ZeroOffsetRA REAL NOT NULL, ZeroOffsetLI REAL NOT NULL, ZeroOffsetRI REAL NOT NULL,
    GL_A REAL NOT NULL, GR_A REAL NOT NULL, GR_I REAL NOT NULL, GL_I REAL NOT NULL
);

-- Which sections may meet at a corner, per side
CREATE TABLE TRelationLeftRight (
    Section1Id INTEGER NOT NULL REFERENCES TSection (ID),
    Section1Left INTEGER NOT NULL,     -- 1: left side (1) of Section1, 0: right side (2)
    Section2Id INTEGER NOT NULL REFERENCES TSection (ID),
    Section2Left INTEGER NOT NULL
);

-- Blocks (profile drawings) placed in a section
CREATE TABLE TBlockRef (
    ID INTEGER PRIMARY KEY,
    SectionId INTEGER NOT NULL REFERENCES TSection (ID),
    BlockId INTEGER NOT NULL REFERENCES TBlock (ID),
    Side INTEGER NOT NULL,             -- 0 main, 1 left, 2 right
    ItemType INTEGER NOT NULL,         -- ProfileUsageType
    ScaleX REAL NOT NULL,
    ScaleY REAL NOT NULL,
    Angle REAL NOT NULL,
    X0 REAL NOT NULL,
    Y0 REAL NOT NULL
);

CREATE TABLE TBlockRefSimplified (
    ID INTEGER PRIMARY KEY,
    SectionId INTEGER NOT NULL REFERENCES TSection (ID),
    BlockId INTEGER NOT NULL REFERENCES TBlock (ID),
    Side INTEGER NOT NULL,
    ItemType INTEGER NOT NULL,
    ScaleX REAL NOT NULL,
    ScaleY REAL NOT NULL,
    Angle REAL NOT NULL,
    X0 REAL NOT NULL,
    Y0 REAL NOT NULL,
    Level INTEGER NOT NULL             -- LogiKalSimplificationLevel
);

-- Glass and panel fillings; Construction: panes after the 1st '@', gaps after the 2nd ("@4,4,@16")
CREATE TABLE TFillings (
    ID INTEGER PRIMARY KEY,
    SystemID INTEGER NOT NULL REFERENCES TSystem (ID),
    Type INTEGER NOT NULL,             -- FillingType: 1 glass, 2 panel
    Construction TEXT NOT NULL,
    Psi_Value REAL NOT NULL,
    U_Value REAL NOT NULL,
    SharedID INTEGER NOT NULL,         -- < 0 alone; > 0 pairs one glass with one panel
    Name TEXT
);

-- Colours: RAL colours (offered when a suite has no foils) and foils
CREATE TABLE COLORS (
    ID INTEGER PRIMARY KEY,
    R INTEGER NOT NULL,
    G INTEGER NOT NULL,
    B INTEGER NOT NULL
);

CREATE TABLE RAL (
    ID INTEGER PRIMARY KEY,            -- the RAL number
    COLOR INTEGER NOT NULL REFERENCES COLORS (ID)
);

CREATE TABLE TFoilRelations (
    SystemId INTEGER NOT NULL REFERENCES TSystem (ID),
    FoilId INTEGER NOT NULL REFERENCES TFoils (ID)
);

CREATE TABLE TFoils (
    ID INTEGER PRIMARY KEY,
    BaseColorId INTEGER NOT NULL REFERENCES COLORS (ID),
    LogiKalFoilKey INTEGER NOT NULL,
    DisplayName TEXT NOT NULL,
    Image TEXT,                        -- base64 image or NULL
    Filename TEXT                      -- image file beside the database, or NULL
);

-- Profile geometry: blocks of polylines of vertices (DW is the bulge of an arc)
CREATE TABLE TBlock (
    ID INTEGER PRIMARY KEY,            -- > 0
    Name TEXT NOT NULL,
    Name_mime TEXT NOT NULL,
    Description TEXT NOT NULL
);

CREATE TABLE TPolyline (
    ID INTEGER PRIMARY KEY,
    BlockId INTEGER NOT NULL REFERENCES TBlock (ID),
    GlasPointSide INTEGER NOT NULL,    -- -1 glass separator (2 vertices), 0 outline, 1/2 glass point (1 vertex)
    GlasPointNr INTEGER NOT NULL
);

CREATE TABLE TVertex (
    ID INTEGER PRIMARY KEY,
    PolylineId INTEGER NOT NULL REFERENCES TPolyline (ID),
    X REAL NOT NULL,
    Y REAL NOT NULL,
    DW REAL NOT NULL
);
