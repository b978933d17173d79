/*
 * Runs the Windows Forms application only when no other process from the same executable path is
 * already running. It then reads settings from an INI file in the base directory: a web address, a
 * Base64 UTF-8 company name, a user ID and a key. When the ID is empty or its MD5 differs from the
 * key, a registration dialog must return OK before the main form runs. GetDogSN separately reads a
 * hardware key and formats the first four bytes of its data buffer as an unsigned number.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
namespace ZaldeBex
{
	static class Program
	{
		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// A non-null result means another instance exists, and Main then returns without
			// showing anything.
			Process process=GetRunningInstance();
			//检查单件状态
			if(process==null)
			{
				Interop.Runtime.IniFile ini=new Interop.Runtime.IniFile(AppDomain.CurrentDomain.BaseDirectory+"\\gcs.dll");
				//网址
				MainForm.WebUrl="http://software.example/";
				string url=ini.IniReadValue("Web","Url");
				// An empty value keeps the default address set just above.
				if(url!="")MainForm.WebUrl=url;
				// A missing or malformed Base64 value makes FromBase64String throw, and the empty
				// catch leaves UserName unchanged.
				try{
					MainForm.UserName=System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(ini.IniReadValue("Company","Name")));
				}
				catch{}
				//用户ID
				MainForm.UserID=ini.IniReadValue("Company","ID");
				//用户码
				string key=ini.IniReadValue("Company","Key");
				// An empty ID always forces registration, and so does any key that is not exactly
				// the MD5 of the ID.
				if(MainForm.UserID=="" || Interop.Runtime.Public.MD5(MainForm.UserID)!=key)
				{
					//弹出注册界面
					Register frm=new Register();
					DialogResult DR=frm.ShowDialog();
					//没有注册则退出程序
					if(DR!=DialogResult.OK)
					{
						Application.Exit();
						return;
					}
				}
				Application.Run(new MainForm());
			}
		}

		//获取灰级狗系列号
		public static string GetDogSN()
		{
			MainForm.Dog dog=new MainForm.Dog(100);
			//从0开始读
			unsafe
			{
				dog.DogAddr=0;
				dog.DogBytes=0;
				//钥匙读取数据
				dog.ReadDog();
				//读取成功
				if(dog.Retcode==0)
			    {				
				    //fixed 操作来获得4字节的数据
				    fixed(byte* DogDatap=&dog.DogData[0])
				    {
					    uint* DogUintp;
					    uint buff;
					    DogUintp=(uint*)DogDatap;
					    // DogData[0..3] are read as one uint in machine byte order, so on x86 the
					    // bytes 01 00 00 00 give "1".
					    buff=*DogUintp;
				        return string.Format("{0}",buff);
				    }
				}
			}
			// Reached when the read reports a nonzero Retcode.
			return string.Empty;
		}
		static Process GetRunningInstance()
		{
			Process current=Process.GetCurrentProcess();
			Process [] processes=Process.GetProcessesByName(current.ProcessName);
			foreach(Process process in processes)
			{
				if(process.Id!=current.Id)
				{
					// Forward slashes become backslashes before the path comparison, so a
					// same-named process started from another folder is not treated as a running
					// instance.
					if(Assembly.GetExecutingAssembly().Location.Replace("/", "\\")==process.MainModule.FileName)return process;
				}
			}
			return null;
		}
	}
}
