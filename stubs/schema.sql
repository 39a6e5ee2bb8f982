-- Schema of the stand-in community database (SQLite): interests, their categories, and the category mapping.
CREATE TABLE Interest (Id INTEGER PRIMARY KEY);
CREATE TABLE InterestCategoryRefData (
    Id INTEGER PRIMARY KEY,
    InterestCategoryCode TEXT,
    InterestCategoryVersion TEXT,
    InterestCategoryNorm TEXT,
    InterestCategoryTypeCode TEXT,
    InterestInterestCategoriesId INTEGER REFERENCES Interest (Id),
    InterestManuallyIntroducedCategoriesId INTEGER REFERENCES Interest (Id)
);
CREATE TABLE CategoryMapping (FromCode TEXT, FromVersion TEXT, FromNorm TEXT, ToCode TEXT, ToVersion TEXT, ToNorm TEXT);
