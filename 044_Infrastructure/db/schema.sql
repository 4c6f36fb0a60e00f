-- Tables the infrastructure layer reads and writes through the ORM (PostgreSQL).
-- data_type: the units (Infrastructure.Units.UnitTypes numbers are its ids), read by UnitTypeInfoLoader.
CREATE TABLE data_type (
    id                integer PRIMARY KEY,
    symbol            text NOT NULL DEFAULT '',
    base_type_id      integer NOT NULL DEFAULT 0,
    conversion_factor numeric NOT NULL DEFAULT 1
);
