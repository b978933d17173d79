-- SQLite schema of Data\Resource.mdb (Conn.Resource); the build runs it when the file is missing.
-- Conventions: TEXT COLLATE NOCASE (Jet ignores case), DOUBLE DEFAULT 0 for (double) casts, INT for (int) casts.

-- Material types. Used by: Material/FrmCustomerMaterial.cs (list, join), Work/Material.cs (left join).
CREATE TABLE ResourceType (
    TypeNumber  TEXT COLLATE NOCASE,
    TypeName    TEXT COLLATE NOCASE,
    unit        TEXT COLLATE NOCASE,
    type        TEXT COLLATE NOCASE                -- '主材'
);

-- Catalogue products. Used by: Material/FrmCustomerMaterial.cs (card list, product list).
CREATE TABLE resource (
    ID          INTEGER PRIMARY KEY AUTOINCREMENT,
    typeNumber  TEXT COLLATE NOCASE,
    classCards  TEXT COLLATE NOCASE,
    Name        TEXT COLLATE NOCASE,
    price       DOUBLE DEFAULT 0,                  -- MaterialItemList MemberPrice; parsed as text
    spec        TEXT COLLATE NOCASE,
    ImageName   TEXT COLLATE NOCASE                -- file under Data\Resource\
);

-- Card (catalogue brand/series) images. Used by: Material/FrmCustomerMaterial.cs (LoadCards).
CREATE TABLE cards (
    cardsName   TEXT COLLATE NOCASE,
    cardsType   TEXT COLLATE NOCASE,               -- '主材'
    typeNumber  TEXT COLLATE NOCASE,
    cardsimage  BLOB                               -- (byte[])row["cardsimage"]; must not be NULL
);

-- Usages of a material type. Used by: Work/Material.cs (left join).
CREATE TABLE ResourceUsage (
    TypeNumber  TEXT COLLATE NOCASE,
    TypeUsage   TEXT COLLATE NOCASE
);
