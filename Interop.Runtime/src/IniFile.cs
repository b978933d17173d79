/*
 * Reads and writes key values of one INI file through the Win32 private-profile calls. The public
 * path field names the file.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Interop.Runtime
{
    /// <summary>
    /// ini文件操作类
    /// </summary>
    public class IniFile
    {

        /// <summary>
        /// path must be set, here or by the constructor, before any read or write.
        /// </summary>
        public string path;

        //声明读写INI文件的API函数
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);


        public IniFile()
        {
        }


        // 类的构造函数，传递INI文件名
        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// 写INI文件
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        /// <summary>
        /// 读INI文件
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);

            // A missing section or key gives the "" default. Longer values come back cut to fit
            // the 255-char buffer.
            GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();
        }

        public static string VidioPara = "VideoBiosDate";
    }
}
