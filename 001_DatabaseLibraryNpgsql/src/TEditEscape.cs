/*
 * Prepares user text for placement inside SQL: each method walks the input one character at a time
 * and copies it into a StringBuilder, swapping special characters for escaped forms. One set of
 * methods targets PostgreSQL equality, LIKE and SIMILAR TO patterns. A second set targets a
 * bracket-style LIKE syntax and plain quoted equality. The struct holds no fields, so a default
 * instance works and calls are independent. A null argument throws when the loop starts, and an
 * empty string returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DatabaseLibrary_Npgsql
{
    public struct TEditEscape
    {

        /// <summary>
        /// Only a single quote and a backslash are changed, each by being doubled. For example,
        /// O'Ne\x becomes O''Ne\\x. The result is meant to sit inside a single-quoted literal.
        /// </summary>
        public string NpgsqlEqual(string str)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in str)
            {
                switch (item)
                {
                    case '\'':
                        sb.Append("''");
                        break;
                    case '\\':
                        sb.Append(@"\\");
                        break;
                    
                    default:
                        sb.Append(item);
                        break;
                }
            }
            return sb.ToString();
        }

         /// <summary>
         /// The backtick is the escape character here, so the LIKE clause must declare ESCAPE '`'
         /// for these escapes to take effect. % and _ get a backtick prefix so they match
         /// literally, and a literal backtick is doubled. For example, 50%_a becomes 50`%`_a.
         /// </summary>
         public string NpgsqlLike(string str)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in str)
            {
                switch (item)
                {
                    case '%':
                        sb.Append("`%");
                        break;
                    case '\'':
                        sb.Append("''");
                        break;
                    case '`':
                        sb.Append("``");
                        break;
                    case '_':
                        sb.Append("`_"); 
                        break;
                    case '\\':
                        sb.Append(@"\\"); 
                        break;
                    
                    default:
                        sb.Append(item);
                        break;
                }
            }
            return sb.ToString();
        }

         /// <summary>
         /// Does the same escaping as NpgsqlLike and also puts a backtick before each character
         /// that SIMILAR TO treats as a regex operator. For example, a.b+c becomes a`.b`+c. This
         /// needs ESCAPE '`' in the query as well.
         /// </summary>
         public string NpgsqlSimilar(string str)
         {
             StringBuilder sb = new StringBuilder();
             foreach (var item in str)
             {
                 switch (item)
                 {
                     case '%':
                         sb.Append("`%");
                         break;
                     case '\'':
                         sb.Append("''");
                         break;
                     case '`':
                         sb.Append("``");
                         break;
                     case '_':
                         sb.Append("`_");
                         break;
                     case '\\':
                         sb.Append(@"\\");
                         break;
                     case '|': sb.Append("`|"); break;
                     case '*': sb.Append("`*"); break;
                     case '+': sb.Append("`+"); break;
                     case '(': sb.Append("`("); break;
                     case ')': sb.Append("`)"); break;
                     case '[': sb.Append("`["); break;
                     case ']': sb.Append("`]"); break;
                     case '^': sb.Append("`^"); break;
                     case '$': sb.Append("`$"); break;
                     case '.': sb.Append("`."); break;
                     case '?': sb.Append("`?"); break;
                     case '{': sb.Append("`{"); break;
                     case '}': sb.Append("`}"); break;

                     default:
                         sb.Append(item);
                         break;
                 }
             }
             return sb.ToString();
         }

        /// <summary>
        /// Only single quotes are doubled, for example it's becomes it''s. Backslashes pass through
        /// unchanged, unlike NpgsqlEqual.
        /// </summary>
        public string OleEqual(string str)
        { 
            StringBuilder sb = new StringBuilder();
            
            foreach(var item in str)
            {
                switch (item)
                {
                    case '\'': sb.Append("''"); break;
                    default: sb.Append(item);break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Each wildcard is wrapped in brackets so it matches as a literal character, for example
        /// 50% becomes 50[%]. An opening bracket becomes [[] so it does not start a character
        /// class. Both * ? # and % _ are covered, so either wildcard style is neutralised. Single
        /// quotes are doubled rather than bracketed.
        /// </summary>
        public string OleLike(string str)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in str)
            {
                switch (item)
                {
                    case '\'': sb.Append("''"); break;
                    case '\"': sb.Append("[\"]"); break;
                    case '#': sb.Append("[#]"); break;
                    case '[': sb.Append("[[]"); break;
                    case '*': sb.Append("[*]"); break;
                    case '?': sb.Append("[?]"); break;
                    case '%': sb.Append("[%]"); break;
                    case '_': sb.Append("[_]"); break;

                    default:
                        sb.Append(item);
                        break;
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Splits on commas and drops empty pieces, then keeps only the first copy of each piece,
        /// in its original order. For example, "a,,b,a" gives ["a","b"]. The comparison is exact
        /// and nothing is trimmed, so "a" and " a" stay distinct. A null argument throws.
        /// </summary>
        public string[] CommaSeparateStringToArray(string paramVal)
        {
            string[] firstsparateList = paramVal.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> groups = new List<string>();

            foreach(string val in firstsparateList)
            {
                if (!groups.Contains(val))
                    groups.Add(val);
            }
            return groups.ToArray();

        }
        
    }
}
