-- SQLite schema of Data\HouseMaterial.mdb (Conn.HouseMaterial); the build runs it when the file is missing.
-- Conventions: TEXT COLLATE NOCASE (Jet ignores case), DOUBLE DEFAULT 0 for (double) casts, INT for (int) casts.

-- Furniture categories. Used by: houseMeterial/HouseCustomerMaterial.cs (LoadMaterialType).
CREATE TABLE resourceType (
    typeNumber  TEXT COLLATE NOCASE,
    typeName    TEXT COLLATE NOCASE,
    type        TEXT COLLATE NOCASE                -- '家居'
);

-- Furniture items. Used by: houseMeterial/HouseCustomerMaterial.cs (card list, item list).
CREATE TABLE resource (
    ID          INTEGER PRIMARY KEY AUTOINCREMENT,
    typeNumber  TEXT COLLATE NOCASE,
    classCards  TEXT COLLATE NOCASE,
    Name        TEXT COLLATE NOCASE,
    price       DOUBLE DEFAULT 0,                  -- goes unquoted into resourceJJMain insert
    spec        TEXT COLLATE NOCASE,
    ImageName   TEXT COLLATE NOCASE                -- file under Data\HouseMaterial\
);

-- Card images. Used by: houseMeterial/HouseCustomerMaterial.cs (LoadCards, VisibleChanged).
CREATE TABLE cards (
    cardsName   TEXT COLLATE NOCASE,
    cardsType   TEXT COLLATE NOCASE,               -- '家居'
    typeNumber  TEXT COLLATE NOCASE,
    cardsimage  BLOB                               -- (byte[]) cast, must not be NULL
);

-- Components available for a furniture item (type + card + item name).
-- One row per candidate material of component `name`; SubMessage lists them (ID = resourceJJ.resourceSubID).
CREATE TABLE resourceFx (
    ID            INTEGER PRIMARY KEY AUTOINCREMENT,
    typeNumber    TEXT COLLATE NOCASE,
    classCards    TEXT COLLATE NOCASE,
    houseName     TEXT COLLATE NOCASE,
    name          TEXT COLLATE NOCASE,
    materialName  TEXT COLLATE NOCASE,
    price         DOUBLE DEFAULT 0,
    spec          TEXT COLLATE NOCASE,
    unit          TEXT COLLATE NOCASE,
    ImageName     TEXT COLLATE NOCASE              -- file under Data\HouseMaterial\
);

-- Component names of a furniture category.
CREATE TABLE resourceName (
    resourceNumber  TEXT COLLATE NOCASE,
    resourceName    TEXT COLLATE NOCASE
);

-- Parts (areas) of a furniture category. Used by: houseMeterial/SubPage1.cs (LoadPart, select *).
CREATE TABLE resourceUsage (
    typeNumber  TEXT COLLATE NOCASE,
    typeUsage   TEXT COLLATE NOCASE
);
