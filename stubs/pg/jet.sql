-- Stand-in for the Jet SQL that the site's given statements use and PostgreSQL lacks
-- (part of the OleDb stand-in in stubs/OleDb). Safe to run again.

-- StrComp(a, b, 0): binary comparison, -1, 0 or 1; Null when either is Null. The given SQL
-- passes 0 (binary) only.
CREATE OR REPLACE FUNCTION strcomp(a text, b text, compare integer) RETURNS integer
    LANGUAGE sql IMMUTABLE STRICT
    AS $$ SELECT CASE WHEN a COLLATE "C" < b COLLATE "C" THEN -1 WHEN a = b THEN 0 ELSE 1 END $$;

-- The string + of Jet: UR_FirstName + ' ' + UR_LastName.
DO $$
BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_operator
                   WHERE oprname = '+' AND oprleft = 'text'::regtype AND oprright = 'text'::regtype) THEN
        CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
    END IF;
END
$$;
