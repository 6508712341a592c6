-- VR-700 漢字検索用スキーマ: 半角→全角変換ファンクション(CPostgreSQL.ConvWide)
CREATE SCHEMA IF NOT EXISTS "VR-700-Index";

CREATE OR REPLACE FUNCTION "VR-700-Index"."ConvWide"(src text) RETURNS text AS $$
    SELECT translate(src,
        ' !"#$%&''()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\]^_`abcdefghijklmnopqrstuvwxyz{|}~',
        '　！＂＃＄％＆＇（）＊＋，－．／０１２３４５６７８９：；＜＝＞？＠ＡＢＣＤＥＦＧＨＩＪＫＬＭＮＯＰＱＲＳＴＵＶＷＸＹＺ［＼］＾＿｀ａｂｃｄｅｆｇｈｉｊｋｌｍｎｏｐｑｒｓｔｕｖｗｘｙｚ｛｜｝～');
$$ LANGUAGE sql IMMUTABLE;

-- VR-700 ログ用スキーマ: イベントログ(CEventLogNpgsql が読む。列は CEventLog.t_Event_Log のフィールド)
CREATE SCHEMA IF NOT EXISTS "VR-700-Log";

CREATE TABLE IF NOT EXISTS "VR-700-Log"."t_EventLog" (
    "ID"          bigserial PRIMARY KEY,
    "LogDateTime" timestamp NOT NULL DEFAULT now(),
    "Source"      varchar(64) NOT NULL DEFAULT '',
    "HostName"    varchar(64) NOT NULL DEFAULT '',
    "UserName"    varchar(64) NOT NULL DEFAULT '',
    "Type"        smallint NOT NULL DEFAULT 0,
    "SubType"     smallint NOT NULL DEFAULT 0,
    "Show"        smallint NOT NULL DEFAULT 1,
    "Operation"   smallint NOT NULL DEFAULT 0,
    "Code"        integer NOT NULL DEFAULT 0,
    "SubCode"     integer NOT NULL DEFAULT 0,
    "LogCode"     smallint NOT NULL DEFAULT 0,
    "Message"     text NOT NULL DEFAULT '',
    "Notes"       text NOT NULL DEFAULT '',
    "ID_Logger"   integer NOT NULL DEFAULT 0,
    "ID_Group"    integer NOT NULL DEFAULT 0,
    "LogRead"     integer NOT NULL DEFAULT 0,
    "Board"       bytea,
    "Channel"     bytea
);
