-- Stand-in: PostgreSQL standing in for the SQL Server catalog and the Oracle dictionary that the
-- schema readers in Cysadex/src/DataAccess query. It holds what their given SQL reads and no
-- more; the user's own tables stay in the schema public. Loaded once by start.sh.

-- SQL Server: INFORMATION_SCHEMA over the user's own tables and views, with SQL Server type names.
ALTER SCHEMA information_schema RENAME TO information_schema_postgres;
CREATE SCHEMA information_schema;
CREATE SCHEMA sys;
CREATE SCHEMA oracle;
DO $$ BEGIN
  EXECUTE format('ALTER DATABASE %I SET search_path = "$user", public, sys, oracle', current_database());
END $$;
SET search_path = public, sys, oracle;

CREATE VIEW information_schema.tables AS
SELECT t.table_catalog::text AS table_catalog, t.table_schema::text AS table_schema,
       t.table_name::text AS table_name, t.table_type::text AS table_type
FROM information_schema_postgres.tables t
WHERE t.table_schema::text NOT IN ('information_schema', 'information_schema_postgres', 'sys', 'oracle')
  AND t.table_schema::text NOT LIKE 'pg\_%';

CREATE VIEW information_schema.views AS
SELECT table_catalog, table_schema, table_name FROM information_schema.tables WHERE table_type = 'VIEW';

CREATE VIEW information_schema.columns AS
SELECT c.table_catalog::text AS table_catalog, c.table_schema::text AS table_schema,
       c.table_name::text AS table_name, c.column_name::text AS column_name,
       c.ordinal_position::int AS ordinal_position, c.is_nullable::text AS is_nullable,
       CASE c.data_type::text
         WHEN 'integer' THEN 'int' WHEN 'boolean' THEN 'bit' WHEN 'character varying' THEN 'varchar'
         WHEN 'character' THEN 'char' WHEN 'timestamp without time zone' THEN 'datetime'
         WHEN 'timestamp with time zone' THEN 'datetime' WHEN 'numeric' THEN 'decimal'
         WHEN 'double precision' THEN 'float' WHEN 'uuid' THEN 'uniqueidentifier'
         WHEN 'bytea' THEN 'varbinary' ELSE c.data_type::text
       END AS data_type,
       c.character_maximum_length::int AS character_maximum_length
FROM information_schema_postgres.columns c
JOIN information_schema.tables t ON t.table_schema = c.table_schema::text AND t.table_name = c.table_name::text;

-- SQL Server: string concatenation with +, and object_id for 'schema.table' and '[db].[schema].[table]';
-- the parts are split at dots, except inside brackets.
CREATE OPERATOR sys.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = pg_catalog.textcat);

CREATE FUNCTION sys.object_id(object_name text) RETURNS int LANGUAGE sql STABLE AS $$
  SELECT c.oid::int FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace,
    (SELECT array_agg(coalesce(m[1], m[2])) AS p FROM regexp_matches(object_name, '\[([^]]*)\]|([^.[\]]+)', 'g') AS m) AS parts
  WHERE c.relname = p[array_length(p, 1)] AND n.nspname = p[array_length(p, 1) - 1]
$$;

-- SQL Server: sys.columns, sys.extended_properties (a COMMENT ON is the description, MS_Description)
-- and sys.systypes.
CREATE VIEW sys.columns AS
SELECT a.attrelid::int AS object_id, a.attnum::int AS column_id, a.attname::text AS name,
       (a.attidentity <> '' OR coalesce(pg_get_expr(d.adbin, d.adrelid), '') LIKE 'nextval(%') AS is_identity
FROM pg_attribute a LEFT JOIN pg_attrdef d ON d.adrelid = a.attrelid AND d.adnum = a.attnum
WHERE a.attnum > 0 AND NOT a.attisdropped;

CREATE VIEW sys.extended_properties AS
SELECT 1 AS class, d.objoid::int AS major_id, d.objsubid AS minor_id, 'MS_Description'::text AS name, d.description AS value
FROM pg_description d WHERE d.classoid = 'pg_catalog.pg_class'::regclass;

CREATE VIEW sys.systypes AS
SELECT name, length::smallint AS length, xtype::smallint AS xtype FROM (VALUES
  ('bigint', 8, 127), ('binary', 8000, 173), ('bit', 1, 104), ('char', 8000, 175), ('date', 3, 40),
  ('datetime', 8, 61), ('decimal', 17, 106), ('float', 8, 62), ('image', 16, 34), ('int', 4, 56),
  ('money', 8, 60), ('nchar', 8000, 239), ('ntext', 16, 99), ('numeric', 17, 108), ('nvarchar', 8000, 231),
  ('real', 4, 59), ('smalldatetime', 4, 58), ('smallint', 2, 52), ('smallmoney', 4, 122), ('text', 16, 35),
  ('tinyint', 1, 48), ('uniqueidentifier', 16, 36), ('varbinary', 8000, 165), ('varchar', 8000, 167)
) AS t(name, length, xtype);

-- SQL Server: sp_pkeys and sp_fkeys, called as stored procedures with named parameters.
CREATE TYPE sys.sp_pkeys_row AS (table_qualifier text, table_owner text, table_name text, column_name text,
  key_seq int, pk_name text);

CREATE FUNCTION sys.sp_pkeys(table_name text, table_owner text) RETURNS SETOF sys.sp_pkeys_row
LANGUAGE sql STABLE AS $$
  SELECT current_database()::text, n.nspname::text, c.relname::text, a.attname::text, k.ord::int, con.conname::text
  FROM pg_constraint con
  JOIN pg_class c ON c.oid = con.conrelid JOIN pg_namespace n ON n.oid = c.relnamespace
  CROSS JOIN LATERAL unnest(con.conkey) WITH ORDINALITY AS k(attnum, ord)
  JOIN pg_attribute a ON a.attrelid = c.oid AND a.attnum = k.attnum
  WHERE con.contype = 'p' AND c.relname = sp_pkeys.table_name AND n.nspname = sp_pkeys.table_owner
  ORDER BY k.ord
$$;

CREATE TYPE sys.sp_fkeys_row AS (pktable_owner text, pktable_name text, pkcolumn_name text,
  fktable_owner text, fktable_name text, fkcolumn_name text, key_seq int, fk_name text);

CREATE FUNCTION sys.sp_fkeys(pktable_owner text, pktable_name text) RETURNS SETOF sys.sp_fkeys_row
LANGUAGE sql STABLE AS $$
  SELECT pn.nspname::text, pc.relname::text, pa.attname::text,
         fn.nspname::text, fc.relname::text, fa.attname::text, k.ord::int, con.conname::text
  FROM pg_constraint con
  JOIN pg_class pc ON pc.oid = con.confrelid JOIN pg_namespace pn ON pn.oid = pc.relnamespace
  JOIN pg_class fc ON fc.oid = con.conrelid JOIN pg_namespace fn ON fn.oid = fc.relnamespace
  CROSS JOIN LATERAL unnest(con.confkey, con.conkey) WITH ORDINALITY AS k(pkattnum, fkattnum, ord)
  JOIN pg_attribute pa ON pa.attrelid = pc.oid AND pa.attnum = k.pkattnum
  JOIN pg_attribute fa ON fa.attrelid = fc.oid AND fa.attnum = k.fkattnum
  WHERE con.contype = 'f' AND pc.relname = sp_fkeys.pktable_name AND pn.nspname = sp_fkeys.pktable_owner
  ORDER BY fc.relname, k.ord
$$;

-- Oracle: the user_* dictionary views over the tables of the connecting user's schema, with Oracle
-- type names; DATA_LENGTH is the character length, or the precision for NUMBER.
CREATE VIEW oracle.user_tables AS
SELECT c.oid, c.relname::text AS table_name
FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
WHERE n.nspname = current_schema() AND c.relkind IN ('r', 'p');

CREATE VIEW oracle.user_tab_comments AS
SELECT t.table_name, obj_description(t.oid, 'pg_class') AS comments FROM oracle.user_tables t;

CREATE VIEW oracle.user_tab_columns AS
SELECT c.table_name::text AS table_name, c.ordinal_position::int AS column_id, c.column_name::text AS column_name,
       CASE c.data_type::text
         WHEN 'character varying' THEN 'VARCHAR2' WHEN 'character' THEN 'CHAR'
         WHEN 'smallint' THEN 'NUMBER' WHEN 'integer' THEN 'NUMBER' WHEN 'bigint' THEN 'NUMBER'
         WHEN 'numeric' THEN 'NUMBER' WHEN 'boolean' THEN 'NUMBER' WHEN 'date' THEN 'DATE'
         WHEN 'timestamp without time zone' THEN 'DATE' WHEN 'double precision' THEN 'BINARY_DOUBLE'
         WHEN 'bytea' THEN 'BLOB' WHEN 'text' THEN 'CLOB' ELSE upper(c.data_type::text)
       END AS data_type,
       CASE c.data_type::text
         WHEN 'smallint' THEN 5 WHEN 'integer' THEN 10 WHEN 'bigint' THEN 19 WHEN 'boolean' THEN 1
         WHEN 'numeric' THEN c.numeric_precision::int ELSE c.character_maximum_length::int
       END AS data_length,
       c.numeric_precision::int AS data_precision, c.numeric_scale::int AS data_scale,
       CASE c.is_nullable::text WHEN 'YES' THEN 'Y' ELSE 'N' END AS nullable
FROM information_schema_postgres.columns c JOIN oracle.user_tables t ON t.table_name = c.table_name::text
WHERE c.table_schema::text = current_schema();

CREATE VIEW oracle.user_col_comments AS
SELECT t.table_name, a.attname::text AS column_name, col_description(t.oid, a.attnum) AS comments
FROM oracle.user_tables t JOIN pg_attribute a ON a.attrelid = t.oid AND a.attnum > 0 AND NOT a.attisdropped;

CREATE VIEW oracle.user_constraints AS
SELECT con.conname::text AS constraint_name, upper(translate(con.contype::text, 'f', 'r')) AS constraint_type,
       t.table_name,
       (SELECT r.conname::text FROM pg_constraint r
        WHERE r.conrelid = con.confrelid AND r.conindid = con.conindid AND r.contype IN ('p', 'u')) AS r_constraint_name
FROM pg_constraint con JOIN oracle.user_tables t ON t.oid = con.conrelid
WHERE con.contype IN ('p', 'f');

CREATE VIEW oracle.user_cons_columns AS
SELECT con.conname::text AS constraint_name, t.table_name, a.attname::text AS column_name, k.ord::int AS position
FROM pg_constraint con JOIN oracle.user_tables t ON t.oid = con.conrelid
CROSS JOIN LATERAL unnest(con.conkey) WITH ORDINALITY AS k(attnum, ord)
JOIN pg_attribute a ON a.attrelid = t.oid AND a.attnum = k.attnum
WHERE con.contype IN ('p', 'f');
