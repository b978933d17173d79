/*
 * Static string helpers that measure, cut and pad text by its byte count under Encoding.Default
 * rather than by char count, test for blank or numeric text, and map characters to initial
 * letters. GetString and Substring build on GetLength, and GetPYString builds on GetPYChar.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Interop.Runtime
{
    public class String
    {
        /// <summary>
        /// Public.Convert passes this to the Get helpers, whose chosen branches there never read
        /// it.
        /// </summary>
        public static string SystemPara = @"HARDWARE\DESCRIPTION\System";

        /// <summary>
        /// Start puts the padding or filler space before the text, and End puts it after.
        /// </summary>
        public enum PositionStyle
        {
            Start = 0,
            End
        }

        public String()
        {
        }

        /// <summary>
        /// 判断指定字符串是否为空或空字符串,将对空格,制表等排版字符串返回为True
        /// </summary>
        public static bool IsEmpty(string str)
        {
            Regex r = new Regex("^\\s*$");
            // Empty and whitespace-only strings match. A null string throws from IsMatch.
            return r.IsMatch(str);
        }

        public static bool IsNumeric(string str)
        {
            // "123", "12." and "12.5" pass, while ".5", "-1" and "1e5" fail. \d also accepts
            // non-ASCII Unicode digits.
            Regex r1 = new Regex("^\\d+$");
            Regex r2 = new Regex("^\\d+\\.\\d*$");
            if (r1.IsMatch(str))
                return true;
            else if (r2.IsMatch(str))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 获取字符串的真实长度
        /// </summary>
        public static int GetLength(string str)
        {
            // With a double-byte code page, a Chinese character counts 2 and an ASCII one counts
            // 1.
            byte[] sarr = System.Text.Encoding.Default.GetBytes(str);
            return sarr.Length;
        }

        /// <summary>
        /// 获取指定长度的字符串
        /// </summary>
        /// <param name="str">目标字符串</param>
        /// <param name="length">指定长度</param>
        /// <param name="Style">空格在后面还是前面</param>
        public static string GetString(string str, int length, PositionStyle Style)
        {
            // The result is length bytes wide. Longer text is cut, and when a double-byte char
            // would cross the limit a space fills the last byte: "a中b" with length 2 and Start
            // gives " a". Shorter text is padded: "ab" with length 5 and End gives "ab   ".
            int l = String.GetLength(str);
            if (l > length)
            {
                string s = "";
                string temp = "";
                for (int i = 0; i < str.Length; i++)
                {
                    temp = str.Substring(i, 1);
                    if (String.GetLength(temp) + String.GetLength(s) > length)
                    {
                        if (Style == PositionStyle.End)
                            s += " ";
                        else
                            s = " " + s;
                        return s;
                    }
                    s += temp;
                    if (String.GetLength(s) == length)
                        return s;
                }
            }
            else
            {
                if (Style == PositionStyle.End)
                    str += String.Repeat(" ", length - l);
                else
                    str = String.Repeat(" ", length - l) + str;
            }
            return str;
        }

        public static string GetString(string str, int length)
        {
            return String.GetString(str, length, PositionStyle.Start);
        }

        /// <summary>
        /// 重复字符串Char,N次
        /// </summary>
        /// <param name="Char">指定的字符串</param>
        /// <param name="N">重复次数</param>
        public static string Repeat(string Char, int N)
        {
            string result = "";
            // An N of 0 or less gives "".
            for (int i = 0; i < N; i++)
                result += Char;
            return result;
        }

        /// <summary>
        /// 获取指定长度的字符串
        /// </summary>
        /// <param name="str">目标字符串</param>
        /// <param name="length">指定长度</param>
        public static string Substring(string str, int length)
        {
            string temp = "";
            // i advances by the byte width of each char, so a double-byte char can carry the total
            // past length. For example, "a中b" with length 2 gives "a中", which is 3 bytes. A length
            // past the end of str gives the whole of str.
            for (int i = 0, j = 0; i < length && j < str.Length; i += String.GetLength(str.Substring(j, 1)), j++)
            {
                temp += str.Substring(j, 1);
            }
            return temp;
        }

        /// <summary>
        /// 取上汉字的声母
        /// </summary>
        public static string GetPYString(string str)
        {
            string tempstr = "";
            foreach (char c in str)
            {
                // Printable ASCII other than the space is kept as it is. The space and every other
                // character go to GetPYChar, so a space becomes "*".
                if (c >= 33 && c <= 126)
                {
                    tempstr += c.ToString();
                }
                else
                {
                    tempstr += GetPYChar(c.ToString());
                }
            }
            return tempstr;
        }

        /// <summary>
        /// 取得单个字符的声母
        /// </summary>
        public static string GetPYChar(string c)
        {
            byte[] array = System.Text.Encoding.Default.GetBytes(c);
            // Single-byte characters, ASCII ones included, give "*". Otherwise the first two bytes
            // form one number, high byte first, and the checks below return the letter of the
            // first threshold that number is under. A number below the first threshold or at or
            // above the last gives "*".
            if (array.Length < 2) return "*";
            int i = array[0] * 256 + array[1];
            if (i < 0xB0A1) return "*";
            if (i < 0xB0C5) return "a";
            if (i < 0xB2C1) return "b";
            if (i < 0xB4EE) return "c";
            if (i < 0xB6EA) return "d";
            if (i < 0xB7A2) return "e";
            if (i < 0xB8C1) return "f";
            if (i < 0xB9FE) return "g";
            if (i < 0xBBF7) return "h";
            if (i < 0xBFA6) return "j";
            if (i < 0xC0AC) return "k";
            if (i < 0xC2E8) return "l";
            if (i < 0xC4C3) return "m";
            if (i < 0xC5B6) return "n";
            if (i < 0xC5BE) return "o";
            if (i < 0xC6DA) return "p";
            if (i < 0xC8BB) return "q";
            if (i < 0xC8F6) return "r";
            if (i < 0xCBFA) return "s";
            if (i < 0xCDDA) return "t";
            if (i < 0xCEF4) return "w";
            if (i < 0xD1B9) return "x";
            if (i < 0xD4D1) return "y";
            if (i < 0xD7FA) return "z";
            return "*";
        }
    }
}
