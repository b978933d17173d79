-- SQLite schema of Data\Product.mdb (Conn.Product); the build runs it when the file is missing.
-- Conventions: TEXT COLLATE NOCASE (Jet ignores case), DOUBLE DEFAULT 0 for (double) casts, INT for (int) casts.

-- Product pictures grouped by class (工艺说明, 选用材料, 实景效果, 对比, ...).
CREATE TABLE productInfo (
    ID        INTEGER PRIMARY KEY AUTOINCREMENT,
    number    TEXT COLLATE NOCASE,                 -- product number
    class     TEXT COLLATE NOCASE,
    fileName  TEXT COLLATE NOCASE                  -- file under Data\Product\
);

-- Products. Used by: Demo/Memo.cs (memo1 = 工艺说明 text).
CREATE TABLE product (
    number  TEXT COLLATE NOCASE,
    memo1   TEXT COLLATE NOCASE,
    class   TEXT COLLATE NOCASE,                   -- work category (基础工程 ...); Work/Select.cs lists by it
    name    TEXT COLLATE NOCASE,
    spec    TEXT COLLATE NOCASE,                   -- for 木做工程 the carpentry type (Work/MuzuoMenu.cs)
    model   TEXT COLLATE NOCASE,
    unit    TEXT COLLATE NOCASE,
    price   DOUBLE DEFAULT 0,                      -- copied into a quote line's ProductPrice
    price1  DOUBLE DEFAULT 0                       -- copied into ProductPrice1
);
