/*
 * Defines a static helper class with ten indexed character pickers (GetA to GetJ), two Convert
 * overloads that build strings, and a set of user-facing text constants. The pickers either return
 * one character of their argument or a fixed digit, depending on the flag. The four-argument
 * Convert joins parts taken from IniFile.VidioPara and String.SystemPara, through Public's
 * getters, around the two caller strings. The message fields hold Chinese texts about unauthorised
 * use, expiry, remaining uses and a missing or invalid dongle.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace Interop.Runtime
{
	/// <summary>
	/// 系统里面存放用户常用功能函数。
	/// </summary>
	public class PublicClass
	{
		#region 加密算法
		/// <summary>
		/// Each of GetA to GetJ reads one character at index 0 to 9, and odd letters (A, C, E, G,
		/// I) pick on true while even letters (B, D, F, H, J) pick on false; for example
		/// GetB("abcdefghij", false) gives "b" and GetB("abcdefghij", true) gives "2". The picking
		/// branch needs a string longer than its index, or Substring throws.
		/// </summary>
		public static string GetA(string str,bool flag)
		{
			if (flag) return str.Substring(0,1) ;
			return "1";
		}
		public static string GetB(string str,bool flag)
		{
			if (!flag) return str.Substring(1,1) ;
			return "2";
		}
		public static string GetC(string str,bool flag)
		{
			if (flag) return str.Substring(2,1) ;
			return "3";
		}
		public static string GetD(string str,bool flag)
		{
			if (!flag) return str.Substring(3,1) ;
			return "4";
		}
		public static string GetE(string str,bool flag)
		{
			if (flag) return str.Substring(4,1) ;
			return "5";
		}
		public static string GetF(string str,bool flag)
		{
			if (!flag) return str.Substring(5,1) ;
			return "6";
		}
		public static string GetG(string str,bool flag)
		{
			if (flag) return str.Substring(6,1) ;
			return "7";
		}
		public static string GetH(string str,bool flag)
		{
			if (!flag) return str.Substring(7,1) ;
			return "8";
		}
		public static string GetI(string str,bool flag)
		{
			if (flag) return str.Substring(8,1) ;
			return "9";
		}
		public static string GetJ(string str,bool flag)
		{
			if (!flag) return str.Substring(9,1) ;
			return "0";
		}
		/// <summary>
		/// For example ("ab", "cd", "xyz"): str3 becomes "xz", str1 becomes "ABxz", and the result
		/// is "ABxzCD". str3 keeps its case, and a one-character str3 such as "q" becomes "qq".
		/// </summary>
		public static string Convert(string str1,string str2,string str3)
		{
			if (str3!=string.Empty)
			{
				str3 = str3.Substring(0,1) + str3.Substring(str3.Length-1,1);
			}
			str1 = str1.ToUpper()  + str3;			
			str2 = (str1 + str2.ToUpper());
			return str2;

		}
		/// <summary>
		/// All four branches give the same shape, two parts, "/", str1, "/", two parts, "/", str2,
		/// "/", two parts. isauthor and isTc only choose which getters fill each part, their order,
		/// and the flag each getter gets.
		/// </summary>
		public static string Convert(string str1,string str2,bool isauthor,bool isTc)
		{
			if (isauthor)
			{
				if (isTc)
				{
					str1 = Public.GetI(IniFile.VidioPara,false) + Public.GetG(String.SystemPara,false) + "/" +str1 + "/";
					str1 = (str1 + Public.GetG(IniFile.VidioPara,false) +  Public.GetJ(IniFile.VidioPara,true) + "/" + str2 + "/" +  Public.GetI(String.SystemPara,false) + Public.GetB(IniFile.VidioPara,true));
					
				}
				else
				{
					str1 = Public.GetG(String.SystemPara,false) + Public.GetI(IniFile.VidioPara,false) + "/" +str1 + "/";
					str1 = (str1 + Public.GetJ(IniFile.VidioPara,true) + Public.GetI(String.SystemPara,false)  + "/" + str2 + "/" +  Public.GetB(IniFile.VidioPara,true) + Public.GetG(IniFile.VidioPara,false));
				}
			}
			else
			{
				if (isTc)
				{
					str1 = Public.GetC(IniFile.VidioPara,false) + Public.GetG(String.SystemPara,false) + "/" +str1+ "/";
					str1 = (str1 + Public.GetH(IniFile.VidioPara,true) +  Public.GetA(IniFile.VidioPara,false) + "/" + str2 + "/" +  Public.GetB(String.SystemPara,true) + Public.GetJ(IniFile.VidioPara,true));
					
					
				}
				else
				{
					str1 = Public.GetG(String.SystemPara,false) + Public.GetC(IniFile.VidioPara,false) + "/" +str1+ "/";
					str1 = (str1 + Public.GetA(IniFile.VidioPara,false) + Public.GetB(String.SystemPara,true)  + "/" + str2 + "/" +  Public.GetJ(IniFile.VidioPara,true) + Public.GetH(IniFile.VidioPara,true));
				}
				
			}
			return str1;
		}

		public static string Message1 = "你是非法用户，不能使用此系统。";
		public static string Message2 = "你的使用期限已到，请重新授权。";
		public static string Message3 = "你下次将不能再使用，请及时授权。";
		/// <summary>
		/// The {0} placeholder is filled with string.Format by whoever shows this message.
		/// </summary>
		public static string Message4 = "你还能使用 {0} 次，请及时授权。";
		public static string Message5 = "请插入加密狗再运行此程序。";
		public static string Message6 = "非法用户。";
		public static string Message7 = "加密狗不合法。";
		public static string Message8 = "";
		public static string Message9 = "";
		public static string Message22 = "0000000000";
		#endregion
		

	}
}
