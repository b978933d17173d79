/*
 * Holds user message texts and helpers for MD5 keys, thumbnails, file names and the building of
 * code strings. Convert with four arguments places its two inputs between pairs of digits chosen
 * by the Get helpers. The three-argument Convert joins upper-cased parts. Inside this namespace,
 * String and DateTime name the classes declared here, which is why System.DateTime is written out
 * in full.
 */
using System;

namespace Interop.Runtime
{
    public class Public
    {
        public static string Message1 = "你是非法用户，不能使用此系统。";
        public static string Message2 = "你的使用期限已到，请重新授权。";
        public static string Message3 = "你下次将不能再使用，请及时授权。";
        /// <summary>
        /// Filled in with string.Format, where {0} is the number of uses left.
        /// </summary>
        public static string Message4 = "你还能使用 {0} 次，请及时授权。";
        public static string Message5 = "请插入加密狗再运行此程序。";//没有插加密狗
        public static string Message6 = "非法用户。";
        public static string Message7 = "加密狗不合法。";
        public static string Message8 = "";
        public static string Message9 = "";
        public static string Message20 = "SystemBiosDate";
        public static string Message21 = "SystemData";
        public static string Message22 = "000000000";

        /// <summary>
        /// MD5 of the UTF-8 bytes of text, as 32 upper-case hex digits (the registration key of a user ID).
        /// </summary>
        public static string MD5(string text)
        {
            // A null text throws from GetBytes before any hashing.
            byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(text));
            return BitConverter.ToString(hash).Replace("-", "");
        }

        /// <summary>
        /// Makes the 92x92 thumbnail of the picture in imageStream (closed afterwards), saves it at
        /// thumbPath as a plain JPEG and returns it.
        /// </summary>
        public static System.Drawing.Image GetThumImage(System.IO.Stream imageStream, string thumbPath)
        {
            System.Drawing.Bitmap thumb = new System.Drawing.Bitmap(92, 92);
            using (System.Drawing.Image source = System.Drawing.Image.FromStream(imageStream))
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(thumb))
            {
                // The scale keeps the aspect ratio and also enlarges small images. For 184x46 the
                // scale is 0.5, giving a 92x23 picture drawn at (0,34) on white.
                double scale = Math.Min(92.0 / source.Width, 92.0 / source.Height);
                // Math.Max keeps each side at least 1, as for 1000x1, where the height would
                // truncate to 0.
                int w = Math.Max(1, (int)(source.Width * scale)), h = Math.Max(1, (int)(source.Height * scale));
                g.Clear(System.Drawing.Color.White);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(source, (92 - w) / 2, (92 - h) / 2, w, h);
            }
            imageStream.Close();
            using (System.IO.FileStream fs = new System.IO.FileStream(thumbPath, System.IO.FileMode.Create)) thumb.Save(fs, System.Drawing.Imaging.ImageFormat.Jpeg);
            // The bitmap stays open and belongs to the caller, who must dispose it.
            return thumb;
        }

        /// <summary>
        /// A new unique file name (no folder) for an imported picture.
        /// </summary>
        public static string GetFileName()
        {
            // The 14-digit timestamp orders names by second, and the 32-hex-digit GUID separates
            // names made in the same second.
            return System.DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N") + ".jpg";
        }


        #region 计算密码
        public static string GetA(string str, bool flag)
        {
            return flag ? str.Substring(0, 1) : "1";
        }

        public static string GetB(string str, bool flag)
        {
            return !flag ? str.Substring(1, 1) : "2";
        }
        public static string GetC(string str, bool flag)
        {
            return flag ? str.Substring(2, 1) : "3";
        }
        public static string GetD(string str, bool flag)
        {
            return !flag ? str.Substring(3, 1) : "4";
        }
        public static string GetE(string str, bool flag)
        {
            return  flag ? str.Substring(4, 1) : "5";
        }
        public static string GetF(string str, bool flag)
        {
            return !flag ? str.Substring(5, 1) : "6";
        }
        public static string GetG(string str, bool flag)
        {
            return flag ? str.Substring(6, 1) : "7";
        }
        public static string GetH(string str, bool flag)
        {
            return !flag ? str.Substring(7, 1) : "8";
        }
        public static string GetI(string str, bool flag)
        {
            return flag ? str.Substring(8, 1) : "9";
        }
        public static string GetJ(string str, bool flag)
        {
            return !flag ? str.Substring(9, 1) : "0";
        }

        public static string Convert(string str1, string str2, string str3)
        {
            // str3 is cut to its first and last characters, so "xyz" becomes "xz" and "q" becomes
            // "qq". An empty str3 adds nothing.
            if (str3 != string.Empty) str3 = str3.Substring(0, 1) + str3.Substring(str3.Length - 1, 1);
            str1 = str1.ToUpper() + str3;
            // str1 and str2 are upper-cased but str3 keeps its case, so ("ab", "cd", "xyz") gives
            // "ABxzCD".
            str2 = str1 + str2.ToUpper();
            return str2;
        }

        public static string Convert(string str1, string str2, bool isauthor, bool isTc)
        {
            // Every Get call below takes its fixed-digit branch, so the field values passed in
            // never matter. With isauthor and isTc both set the result is "97/" + str1 + "/70/" +
            // str2 + "/92".
            if (isauthor)
                if (isTc)
                {
                    str1 = GetI(IniFile.VidioPara, false) + GetG(String.SystemPara, false) + "/" + str1 + "/";
                    str1 = str1 + GetG(IniFile.VidioPara, false) + GetJ(IniFile.VidioPara, true) + "/" + str2 + "/";
                    str1 = str1 + GetI(String.SystemPara, false) + GetB(IniFile.VidioPara, true);
                }
                else
                {
                    // With isauthor set and isTc not set, the result is "79/" + str1 + "/09/" +
                    // str2 + "/27".
                    str1 = GetG(String.SystemPara, false) + GetI(IniFile.VidioPara, false) + "/" + str1 + "/";
                    str1 = str1 + GetJ(IniFile.VidioPara, true) + GetI(String.SystemPara, false) + "/" + str2 + "/";
                    str1 = str1 + GetB(IniFile.VidioPara, true) + GetG(IniFile.VidioPara, false);
                }
            else
                if (isTc)
                {
                    // Gives "37/" + str1 + "/81/" + str2 + "/20".
                    str1 = GetC(IniFile.VidioPara, false) + GetG(String.SystemPara, false) + "/" + str1 + "/";
                    str1 = str1 + GetH(IniFile.VidioPara, true) + GetA(IniFile.VidioPara, false) + "/" + str2 + "/";
                    str1 = str1 + GetB(String.SystemPara, true) + GetJ(IniFile.VidioPara, true);
                }
                else
                {
                    // Gives "73/" + str1 + "/12/" + str2 + "/08".
                    str1 = GetG(String.SystemPara, false) + GetC(IniFile.VidioPara, false) + "/" + str1 + "/";
                    str1 = str1 + GetA(IniFile.VidioPara, false) + GetB(String.SystemPara, true) + "/" + str2 + "/";
                    str1 = str1 + GetJ(IniFile.VidioPara, true) + GetH(IniFile.VidioPara, true);
                }
            return str1;
        }
        #endregion
    }
}
