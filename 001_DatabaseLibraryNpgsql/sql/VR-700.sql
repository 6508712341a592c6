-- VR-700 データベース: 文字列リテラルの「\」はエスケープ(CPostgreSQL.ConvertParamString と TEditEscape は「\」を二重にして書く)
ALTER DATABASE "VR-700" SET standard_conforming_strings = off;

-- VR-700 漢字検索用スキーマ: 半角→全角変換ファンクション(CPostgreSQL.ConvWide)
CREATE SCHEMA IF NOT EXISTS "VR-700-Index";

CREATE OR REPLACE FUNCTION "VR-700-Index"."ConvWide"(src text) RETURNS text AS $$
DECLARE
    -- 濁点(ﾞ)の付く半角カナと、その全角カナ
    daku_src text := 'ｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾊﾋﾌﾍﾎｳﾜｦ';
    daku_dst text := 'ガギグゲゴザジズゼゾダヂヅデドバビブベボヴヷヺ';
BEGIN
    FOR i IN 1..length(daku_src) LOOP
        src := replace(src, substr(daku_src, i, 1) || 'ﾞ', substr(daku_dst, i, 1));
    END LOOP;
    FOR i IN 1..5 LOOP
        src := replace(src, substr('ﾊﾋﾌﾍﾎ', i, 1) || 'ﾟ', substr('パピプペポ', i, 1));
    END LOOP;
    -- ASCII と半角カナ・句読点を全角に(「\」は E'' の中で二重に書く: standard_conforming_strings に依らない)
    RETURN translate(src,
        E' !"#$%&''()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ',
        '　！＂＃＄％＆＇（）＊＋，－．／０１２３４５６７８９：；＜＝＞？＠ＡＢＣＤＥＦＧＨＩＪＫＬＭＮＯＰＱＲＳＴＵＶＷＸＹＺ［＼］＾＿｀ａｂｃｄｅｆｇｈｉｊｋｌｍｎｏｐｑｒｓｔｕｖｗｘｙｚ｛｜｝～。「」、・ヲァィゥェォャュョッーアイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワン゛゜');
END
$$ LANGUAGE plpgsql IMMUTABLE;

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
