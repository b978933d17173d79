-- SQLite schema of Data\Customer.mdb (Conn.Customer); the build runs it when the file is missing.
-- Conventions: TEXT COLLATE NOCASE (Jet ignores case), DOUBLE DEFAULT 0 for (double) casts, INT for (int) casts.

-- Quote lines of a customer, one row per product; WorkMode 'A' or 'B' keeps two separate quotes.
CREATE TABLE info (
    ID             INTEGER PRIMARY KEY AUTOINCREMENT,
    customerName   TEXT COLLATE NOCASE,
    subCode        TEXT COLLATE NOCASE,            -- designer / user code (UserName)
    workMode       TEXT COLLATE NOCASE,            -- 'A' or 'B'
    ProductClass   TEXT COLLATE NOCASE,            -- 基础工程, 墙漆工程, 木做工程, 安装工程, 水电工程, 非标工程
    ProductNumber  TEXT COLLATE NOCASE,            -- "rnd" and a GUID for 非标工程 rows
    ProductName    TEXT COLLATE NOCASE,
    ProductSpec    TEXT COLLATE NOCASE,
    ProductModel   TEXT COLLATE NOCASE,            -- only read (LoadProduct); never written here
    ProductUnit    TEXT COLLATE NOCASE,
    ProductAmount  DOUBLE DEFAULT 0,               -- xTable gets doubles assigned (QuotedPrice.cs:1404)
    ProductPrice   DOUBLE DEFAULT 0,               -- (double)row["ProductPrice"]  QuotedPrice.cs:1389
    ProductPrice1  DOUBLE DEFAULT 0,               -- (double)row["ProductPrice1"] QuotedPrice.cs:1390
    ProductJe      DOUBLE DEFAULT 0,               -- written on save; LoadProduct recomputes it
    memo1          TEXT COLLATE NOCASE,
    replaceFlag    BOOLEAN NOT NULL DEFAULT 0      -- row["replaceFlag"]=false; saved as True/False literal
);

-- Customers of a designer; subTime orders the customer menus (most recently saved first).
CREATE TABLE customer (
    customerName       TEXT COLLATE NOCASE,
    subCode            TEXT COLLATE NOCASE,
    customerHomeStyle  TEXT COLLATE NOCASE,        -- read with ToString() only
    customerHomeArea   TEXT COLLATE NOCASE,        -- read with ToString() only
    subTime            DATETIME                    -- now(): 'YYYY-MM-DD HH:MM:SS' text, never a number
);

-- Work parts (rooms/areas) chosen for a customer in mode B, in display order.
CREATE TABLE customerPart (
    userName      TEXT COLLATE NOCASE,             -- note: userName here, subCode elsewhere
    customerName  TEXT COLLATE NOCASE,
    customerPart  TEXT COLLATE NOCASE,
    partSort      INTEGER DEFAULT 0
);

-- Per-part quantities of a mode-B quote line.
CREATE TABLE partInfo (
    productNumber  TEXT COLLATE NOCASE,
    workPart       TEXT COLLATE NOCASE,
    productAmount  DOUBLE DEFAULT 0,
    subCode        TEXT COLLATE NOCASE,
    customerName   TEXT COLLATE NOCASE
);

-- Customer's main-material (主材) choices: quantity per type/usage and the chosen product.
CREATE TABLE resourceInfo (
    customerName        TEXT COLLATE NOCASE,
    subCode             TEXT COLLATE NOCASE,
    resourceType        TEXT COLLATE NOCASE,       -- always '主材' in the given code
    ResourceNumber      TEXT COLLATE NOCASE,       -- = Resource.mdb ResourceType.TypeNumber
    resourceUsage       TEXT COLLATE NOCASE,       -- = Resource.mdb ResourceUsage.TypeUsage ('' allowed)
    resourceAmount      DOUBLE DEFAULT 0,          -- (double) FrmCustomerMaterial.cs:782, Material.cs:497
    resourcePrice       DOUBLE DEFAULT 0,          -- (double) FrmCustomerMaterial.cs:780 (no DBNull check)
    resourceJE          DOUBLE DEFAULT 0,          -- DBNull-checked, then (double) FrmCustomerMaterial.cs:772
    ResourceImageID     INTEGER DEFAULT 0,         -- ToString(); "0" means no product chosen
    resourceName        TEXT COLLATE NOCASE,
    resourceSpec        TEXT COLLATE NOCASE,
    ResourceClassCards  TEXT COLLATE NOCASE
);

-- Package (套餐) variant of resourceInfo. The given code only deletes from it.
CREATE TABLE resourceInfoTC (
    customerName  TEXT COLLATE NOCASE,
    subCode       TEXT COLLATE NOCASE
);

-- Furniture (家居) choice per customer, category (resourceNumber) and part.
CREATE TABLE resourceJJMain (
    customerName    TEXT COLLATE NOCASE,
    subCode         TEXT COLLATE NOCASE,
    resourceNumber  TEXT COLLATE NOCASE,           -- = HouseMaterial.mdb resourceType.typeNumber
    resourcePart    TEXT COLLATE NOCASE,           -- = HouseMaterial.mdb resourceUsage.typeUsage
    resourceCard    TEXT COLLATE NOCASE,           -- card (catalogue) name
    resourceName    TEXT COLLATE NOCASE,           -- chosen item name
    resourceTypeID  TEXT COLLATE NOCASE,           -- chosen item's HouseMaterial resource.ID (quoted)
    resourcePrice   DOUBLE DEFAULT 0               -- written unquoted from the item's price text
);

-- Components (分项) of a furniture choice, with their chosen material, price and quantity.
CREATE TABLE resourceJJ (
    customerName      TEXT COLLATE NOCASE,
    subCode           TEXT COLLATE NOCASE,
    resourceNumber    TEXT COLLATE NOCASE,
    resourcePart      TEXT COLLATE NOCASE,
    resourceCard      TEXT COLLATE NOCASE,
    resourceTypeName  TEXT COLLATE NOCASE,         -- the furniture item name (HouseName)
    resourceName      TEXT COLLATE NOCASE,         -- component name (HouseMaterial resourceName)
    resourceSubID     TEXT COLLATE NOCASE,         -- chosen material's ID, written quoted; '' when none
    resourceBName     TEXT COLLATE NOCASE,         -- chosen material name
    resourceUnit      TEXT COLLATE NOCASE,
    resourcePrice     DOUBLE DEFAULT 0,
    resourceAmount    DOUBLE DEFAULT 0,            -- ToString() (SubPage2.cs:469)
    resourceJE        DOUBLE DEFAULT 0,
    resourceInfo      TEXT COLLATE NOCASE          -- chosen material's spec (memo)
);

-- Extra customer data keyed by userName. The given code only deletes from it.
CREATE TABLE customerInfo (
    customerName  TEXT COLLATE NOCASE,
    userName      TEXT COLLATE NOCASE
);
