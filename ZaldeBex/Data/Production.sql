-- SQLite schema of Data\Production.mdb (Conn.Production); the build runs it when the file is missing.
-- Conventions: TEXT COLLATE NOCASE (Jet ignores case), DOUBLE DEFAULT 0 for (double) casts, INT for (int) casts.

-- Showcase image categories. Used by: GALDALOR DORSANO/MainForm.cs (tree, rename, delete).
CREATE TABLE ResourceType (
    TypeNumber  TEXT COLLATE NOCASE,
    TypeName    TEXT COLLATE NOCASE
);

-- Showcase images. Used by: GALDALOR DORSANO/MainForm.cs (list, insert, reorder, delete).
CREATE TABLE resource (
    ID         INTEGER PRIMARY KEY AUTOINCREMENT,
    TypeNumber TEXT COLLATE NOCASE,
    ImageName  TEXT COLLATE NOCASE,                -- file under data\production\
    ImageSort  INT NOT NULL DEFAULT 0,             -- INT => Int32: (int)row["ImageSort"] MainForm.cs:374
    Name       TEXT COLLATE NOCASE
);
