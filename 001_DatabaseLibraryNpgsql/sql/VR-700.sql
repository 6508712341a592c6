-- VR-700 漢字検索用スキーマ: 半角→全角変換ファンクション(CPostgreSQL.ConvWide)
CREATE SCHEMA IF NOT EXISTS "VR-700-Index";

CREATE OR REPLACE FUNCTION "VR-700-Index"."ConvWide"(src text) RETURNS text AS $$
    SELECT translate(src,
        ' !"#$%&''()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\]^_`abcdefghijklmnopqrstuvwxyz{|}~',
        '　！＂＃＄％＆＇（）＊＋，－．／０１２３４５６７８９：；＜＝＞？＠ＡＢＣＤＥＦＧＨＩＪＫＬＭＮＯＰＱＲＳＴＵＶＷＸＹＺ［＼］＾＿｀ａｂｃｄｅｆｇｈｉｊｋｌｍｎｏｐｑｒｓｔｕｖｗｘｙｚ｛｜｝～');
$$ LANGUAGE sql IMMUTABLE;
