/*
 * Borderless main window that lives in the system tray. On load it reads a Base64 company name and
 * an ID from the ini file, adds itself to the shared Forms collection, puts the custom buttons
 * into their panels, shows itself and starts a background thread that posts the ID to WebUrl; an
 * "ERROR" reply blanks the stored ID and Key. Each button opens a modal dialog, and the quote and
 * material forms can replace each other. The tray icon and its menu show every tracked form again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using Interop.Runtime;
using System.Net;
using System.Threading;
namespace ZaldeBex
{
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Wraps DogRead and DogWrite from Win32dll.dll: set DogAddr, fill DogData before a write,
		/// call the method, then check Retcode.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class Dog //狗数据读写类
		{ 
			[DllImport("Win32dll.dll",EntryPoint="DogRead",CharSet=CharSet.Ansi)]
			unsafe public static extern uint DogRead(uint idogBytes,uint idogAddr,byte *pdogData);
			[DllImport("Win32dll.dll",EntryPoint="DogWrite",CharSet=CharSet.Ansi)]							
			unsafe public static extern uint DogWrite(uint idogBytes,uint idogAddr,byte *pdogData);
			public uint DogBytes;			//数据长度
			public uint DogAddr;			//数据存放的首地址
			public byte[] DogData;		//数据缓冲区
			public uint Retcode;			//返回值
			/// <summary>
			/// DogData gets num bytes; num must be at least 1 because the read and the write both
			/// pin DogData[0].
			/// </summary>
			public Dog(ushort num)
			{
				DogBytes=num;
				DogData=new byte[DogBytes];
			}
			unsafe public void ReadDog()			
			{ 
				// fixed pins the buffer so the native call gets a stable address for DogBytes
				// bytes.
				fixed(byte *dogdata=&DogData[0])
				{
					Retcode=DogRead(DogBytes,DogAddr,dogdata);
				}
			}
			unsafe public void WriteDog()			
			{ 
				fixed(byte *dogdata=&DogData[0])
				{
					Retcode=DogWrite(DogBytes,DogAddr,dogdata);
				}
			}
		}
		[DllImport("User32.DLL")]
		public static extern int SendMessage (IntPtr hWnd, uint Msg, int wParam, int lParam);
		[DllImport("User32.DLL")]
		public static extern bool ReleaseCapture();
		public const uint WM_SYSCOMMAND=0x0112;
		/// <summary>
		/// SC_MOVE+HTCAPTION gives 0xF012, which MainForm_MouseDown sends as a move command so a
		/// drag behaves like a drag on a title bar.
		/// </summary>
		public const int SC_MOVE=0xF010;
		public const int HTCAPTION=2;
		private System.Windows.Forms.Panel panelDORSANO;
		private System.Windows.Forms.Panel panelKHYS;
		private System.Windows.Forms.Panel panelYSGJ;
		private System.Windows.Forms.Panel panelZBXX;
		private System.Windows.Forms.Panel panelJJSC;
		private System.Windows.Forms.Panel panelClose;
		private System.Windows.Forms.Panel panelMin;
		/// <summary>
		/// Reads the settings file in the base directory; callHttp opens its own reader on the same
		/// path.
		/// </summary>
		IniFile iniFile=new IniFile(System.AppDomain.CurrentDomain.BaseDirectory+@"\gcs.dll");
		#region 属性
		public static string AppPath=System.AppDomain.CurrentDomain.BaseDirectory;
		/// <summary>
		/// Shared across forms: the tray handlers show every non-disposed form here and activate
		/// the one whose Name equals ActiveFormName.
		/// </summary>
		public static FormsCollection Forms =new FormsCollection(); 
		public static string CurrentFormName = string.Empty; //保存当前窗体名称
		public static string ActiveFormName = string.Empty; //保存被激活窗体名称
		public static Boolean IsPrint = true;
		public static string UserName = string.Empty;
		public static string WebUrl = string.Empty;
		public static string UserID = string.Empty;
		System.Windows.Forms.NotifyIcon notifyIcon1;
		System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.ComponentModel.IContainer components;
		public bool allowLogin=true;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemExit;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemOpen;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAbout;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRegister;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.Label label1;


		#endregion

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Visible=false;
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// Disposing the tray icon removes it from the notification area when the form goes
				// away.
				notifyIcon1.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.panelDORSANO = new System.Windows.Forms.Panel();
			this.panelKHYS = new System.Windows.Forms.Panel();
			this.panelYSGJ = new System.Windows.Forms.Panel();
			this.panelZBXX = new System.Windows.Forms.Panel();
			this.panelJJSC = new System.Windows.Forms.Panel();
			this.panelClose = new System.Windows.Forms.Panel();
			this.panelMin = new System.Windows.Forms.Panel();
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItemRegister = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItemOpen = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.ToolStripMenuItemExit = new System.Windows.Forms.ToolStripMenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelDORSANO
			// 
			this.panelDORSANO.Location = new System.Drawing.Point(52, 321);
			this.panelDORSANO.Name = "panelDORSANO";
			this.panelDORSANO.Size = new System.Drawing.Size(79, 102);
			this.panelDORSANO.TabIndex = 0;
			// 
			// panelKHYS
			// 
			this.panelKHYS.Location = new System.Drawing.Point(157, 321);
			this.panelKHYS.Name = "panelKHYS";
			this.panelKHYS.Size = new System.Drawing.Size(79, 102);
			this.panelKHYS.TabIndex = 1;
			// 
			// panelYSGJ
			// 
			this.panelYSGJ.Location = new System.Drawing.Point(265, 321);
			this.panelYSGJ.Name = "panelYSGJ";
			this.panelYSGJ.Size = new System.Drawing.Size(79, 102);
			this.panelYSGJ.TabIndex = 2;
			// 
			// panelZBXX
			// 
			this.panelZBXX.Location = new System.Drawing.Point(373, 321);
			this.panelZBXX.Name = "panelZBXX";
			this.panelZBXX.Size = new System.Drawing.Size(79, 102);
			this.panelZBXX.TabIndex = 3;
			// 
			// panelJJSC
			// 
			this.panelJJSC.Location = new System.Drawing.Point(480, 321);
			this.panelJJSC.Name = "panelJJSC";
			this.panelJJSC.Size = new System.Drawing.Size(79, 102);
			this.panelJJSC.TabIndex = 3;
			// 
			// panelClose
			// 
			this.panelClose.Location = new System.Drawing.Point(614, 0);
			this.panelClose.Name = "panelClose";
			this.panelClose.Size = new System.Drawing.Size(26, 19);
			this.panelClose.TabIndex = 4;
			// 
			// panelMin
			// 
			this.panelMin.Location = new System.Drawing.Point(580, 0);
			this.panelMin.Name = "panelMin";
			this.panelMin.Size = new System.Drawing.Size(34, 19);
			this.panelMin.TabIndex = 5;
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
			this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
			this.notifyIcon1.Text = "中国家装企业专用售前服务系统";
			this.notifyIcon1.Visible = true;
			this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemRegister,
            this.toolStripSeparator2,
            this.toolStripMenuItemOpen,
            this.toolStripMenuItemAbout,
            this.toolStripSeparator1,
            this.ToolStripMenuItemExit});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(131, 104);
			// 
			// toolStripMenuItemRegister
			// 
			this.toolStripMenuItemRegister.Name = "toolStripMenuItemRegister";
			this.toolStripMenuItemRegister.Size = new System.Drawing.Size(130, 22);
			this.toolStripMenuItemRegister.Text = "注册或修改";
			this.toolStripMenuItemRegister.Click += new System.EventHandler(this.toolStripMenuItemRegister_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(127, 6);
			// 
			// toolStripMenuItemOpen
			// 
			this.toolStripMenuItemOpen.Name = "toolStripMenuItemOpen";
			this.toolStripMenuItemOpen.Size = new System.Drawing.Size(130, 22);
			this.toolStripMenuItemOpen.Text = "打开";
			this.toolStripMenuItemOpen.Click += new System.EventHandler(this.toolStripMenuItemOpen_Click);
			// 
			// toolStripMenuItemAbout
			// 
			this.toolStripMenuItemAbout.Name = "toolStripMenuItemAbout";
			this.toolStripMenuItemAbout.Size = new System.Drawing.Size(130, 22);
			this.toolStripMenuItemAbout.Text = "关于";
			this.toolStripMenuItemAbout.Click += new System.EventHandler(this.toolStripMenuItemAbout_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(127, 6);
			// 
			// ToolStripMenuItemExit
			// 
			this.ToolStripMenuItemExit.Name = "ToolStripMenuItemExit";
			this.ToolStripMenuItemExit.Size = new System.Drawing.Size(130, 22);
			this.ToolStripMenuItemExit.Text = "退出系统";
			this.ToolStripMenuItemExit.Click += new System.EventHandler(this.ToolStripMenuItemExit_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(171, 462);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(281, 12);
			this.label1.TabIndex = 6;
			this.label1.Text = "北京示例（装饰）管理顾问有限公司  版权所有";
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panelMin);
			this.Controls.Add(this.panelClose);
			this.Controls.Add(this.panelJJSC);
			this.Controls.Add(this.panelZBXX);
			this.Controls.Add(this.panelYSGJ);
			this.Controls.Add(this.panelKHYS);
			this.Controls.Add(this.panelDORSANO);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Form1";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// A missing or malformed Base64 value leaves UserName empty instead of stopping the
			// load.
			try{UserName=Encoding.UTF8.GetString(System.Convert.FromBase64String(iniFile.IniReadValue("Company","Name")));}catch{}
			UserID=iniFile.IniReadValue("Company","ID");
			Forms.Add(this);
			this.notifyIcon1.MouseClick +=new MouseEventHandler(notifyIcon1_MouseClick);
			this.MouseDown += new MouseEventHandler(MainForm_MouseDown);
			InitButton();
			
			this.Visible=true;
			// The server check runs on its own thread, so the window shows without waiting on the
			// network.
			Thread thread=new Thread(new ThreadStart(this.callHttp));
		    thread.Start();
		}
		private void callHttp()
		{
			// The body is <r><ID><![CDATA[id]]></ID></r>, sent as UTF-8, and the text/xml content
			// type is the one that takes effect.
			string mes="<ID><![CDATA["+UserID+"]]></ID>";
			mes="<r>"+mes+"</r>";
			// 以模拟网页消息提交
			string url=WebUrl+"/RegexLog.aspx";
			try
			{		
				HttpWebRequest aRequest = (HttpWebRequest)WebRequest.Create(new Uri(url)) ;
				aRequest.Method="POST";
				aRequest.ContentType="application/x-www-form-urlencoded";
				aRequest.ContentType="text/xml";
				Stream aPostData=aRequest.GetRequestStream();
				byte[] aPostBuffer=System.Text.Encoding.UTF8.GetBytes(mes);
				aPostData.Write(aPostBuffer,0,aPostBuffer.Length);
				aPostData.Close();
				Application.DoEvents();	

				// 读取响应的消息
				WebResponse aResponse=aRequest.GetResponse();
				Stream aResponseStream=aResponse.GetResponseStream();
				
				StreamReader aReader=new StreamReader(aResponseStream);
				string a_message=aReader.ReadToEnd();
				aReader.Close();
				aResponseStream.Close();
				aResponse.Close();
				// Only the exact reply "ERROR" clears ID and Key in the file; UserID in memory
				// keeps its value until the next load, and any exception leaves the file
				// unchanged.
				if(a_message=="ERROR")
				{
					IniFile iniFile=new IniFile(System.AppDomain.CurrentDomain.BaseDirectory+@"\gcs.dll");
					iniFile.IniWriteValue("Company","ID","");
					iniFile.IniWriteValue("Company","Key","");
				}
			}
			catch
			{
			}
		}

		private bool RegexUser()
		{
			Register frm=new Register();
			DialogResult result=frm.ShowDialog();
			// True only when the registration dialog closes with OK.
			if(result==DialogResult.OK)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		private void notifyIcon1_MouseClick (object sender, MouseEventArgs e){
			// Only the left button restores windows; the right button opens the strip menu.
			if(e.Button == MouseButtons.Left){
				this.Visible=true;
				for(int i=0;i<Forms.Count;i++)
				{
					if(!Forms.GetForm(i).IsDisposed)
					{
						Forms.GetForm(i).Visible=true;
						if(Forms.GetForm(i).Name==ActiveFormName)
						{
							Forms.GetForm(i).Activate();
						}
					}
				}
			}
		}
		private void MainForm_MouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button==MouseButtons.Left)
			{
				// Dragging only starts in the top 30 pixels, the band that acts as a title bar.
				if(e.Y>30)return;
				ReleaseCapture(); 
				SendMessage(this.Handle,WM_SYSCOMMAND,SC_MOVE+HTCAPTION,0); 
			}
		}


		private BELRIZO.Button.DORSANO ButtonDORSANO = new  BELRIZO.Button.DORSANO();
		private BELRIZO.Button.KHYS ButtonKHYS = new  BELRIZO.Button.KHYS();
		private BELRIZO.Button.YSGJ ButtonYSGJ = new  BELRIZO.Button.YSGJ();
		private BELRIZO.Button.ZBXX ButtonZBXX = new  BELRIZO.Button.ZBXX();
		private BELRIZO.Button.JJSC ButtonJJSC = new  BELRIZO.Button.JJSC();
		/// <summary>
		/// min hides the main window, leaving only the tray icon since ShowInTaskbar is false;
		/// close closes the window.
		/// </summary>
		private void InitButton()
		{
			BELRIZO.Button.Min min=new BELRIZO.Button.Min();
			min.Click +=new EventHandler(min_Click);
			BELRIZO.Button.Close close=new BELRIZO.Button.Close();
			close.Click +=new EventHandler(close_Click);
			panelMin.Controls.Add(min);
			panelClose.Controls.Add(close);

			ButtonDORSANO.Click+=new EventHandler(ButtonDORSANO_Click);
			ButtonKHYS.Click+=new EventHandler(ButtonKHYS_Click);
			ButtonZBXX.Click+=new EventHandler(ButtonZBXX_Click);
			ButtonJJSC.Click+=new EventHandler(ButtonJJSC_Click);
			ButtonYSGJ.Click+=new EventHandler(ButtonYSGJ_Click);

			panelDORSANO.Controls.Add(ButtonDORSANO);
			panelKHYS.Controls.Add(ButtonKHYS);
			panelYSGJ.Controls.Add(ButtonYSGJ);
			panelJJSC.Controls.Add(ButtonJJSC);
			panelZBXX.Controls.Add(ButtonZBXX);
		}

		//报价
		private void ButtonYSGJ_Click(object sender, System.EventArgs e)
		{
			// QuotePriceForm is kept in a field so a ChangeOption request can copy its customer
			// and mode into a new Material form.
			QuotePriceForm=new Work.QuotedPrice();
			QuotePriceForm.UserName=UserName;
			QuotePriceForm.ChangeOption +=new Work.QuotedPrice.ChangeOptionEventHandler(QuotePriceForm_ChangeOption);
			QuotePriceForm.ShowDialog();
		}

		/// <summary>
		/// Raised from inside the Material dialog, this opens a new quote form with the same user,
		/// customer and mode ("A" maps to A, anything else to B). After that dialog returns, the
		/// material form is disposed only if the new quote form is still visible. Dialogs nest,
		/// since each swap starts inside the other form's ShowDialog.
		/// </summary>
		private void MaterialForm_ChangeOption(object sender, EventArgs e)
		{
			QuotePriceForm=new Work.QuotedPrice();
			QuotePriceForm.ChangeOption +=new Work.QuotedPrice.ChangeOptionEventHandler(QuotePriceForm_ChangeOption);
			
			QuotePriceForm.UserName=MaterialForm.UserName;
			QuotePriceForm.CustomerName=MaterialForm.CustomerName;
			QuotePriceForm.WorkMode=(MaterialForm.WorkMode=="A"?Work.QuotedPrice.WorkModes.A:Work.QuotedPrice.WorkModes.B);
			QuotePriceForm.ShowDialog();
			if(QuotePriceForm.Visible)
			{
				if(MaterialForm!=null && MaterialForm.IsDisposed==false) MaterialForm.Dispose();
			}
		}

		/// <summary>
		/// Mirrors MaterialForm_ChangeOption; here the mode crosses over as the enum name through
		/// ToString.
		/// </summary>
		private void QuotePriceForm_ChangeOption(object sender, EventArgs e)
		{
			MaterialForm=new Work.Material();
			MaterialForm.ChangeOption +=new Work.Material.ChangeOptionEventHandler(MaterialForm_ChangeOption);
			MaterialForm.CustomerName=QuotePriceForm.CustomerName;
			MaterialForm.UserName=QuotePriceForm.UserName;
			MaterialForm.WorkMode=QuotePriceForm.WorkMode.ToString();
			MaterialForm.ShowDialog();
			if(MaterialForm.Visible)
			{
				if(QuotePriceForm!=null && QuotePriceForm.IsDisposed==false) QuotePriceForm.Dispose();
			}
		}

		/// <summary>
		/// The most recently created quote and material forms; each swap overwrites one of them.
		/// </summary>
		Work.QuotedPrice QuotePriceForm=null;
		Work.Material MaterialForm=null;


			
		
		private void ButtonJJSC_Click(object sender, System.EventArgs e)
		{
			ZaldeBex.download.WebForm frm=new ZaldeBex.download.WebForm();
			frm.ShowDialog();
		}
		
		private void ButtonZBXX_Click(object sender, System.EventArgs e)
		{
			
			// Checks only the in-memory UserID, read from the ini file at load.
			if(UserID=="")
			{
				MessageBox.Show("没有注册或注册信息不对，不能使用此功能。","示例",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
			}
			else
			{
				NetMessage frm=new NetMessage();
				frm.ShowDialog();
			}

		}

		private void ButtonKHYS_Click(object sender, System.EventArgs e)
		{
			Demo.SelectCustomer frm=new Demo.SelectCustomer();
			
			frm.UserName=UserName;
			frm.IsManager=false;
			DialogResult result=frm.ShowDialog();
			// Only on OK is the selector hidden and its user, customer, manager flag and mode
			// handed to the customer view.
			if(result==DialogResult.OK)
			{
				//设计范例
				frm.Visible=false;
				Demo.CustomerLook form=new ZaldeBex.Demo.CustomerLook();
				form.UserName=frm.UserName;
				form.CustomerName=frm.CustomerName;
				form.IsManager=frm.IsManager;
				form.WorkMode=frm.WorkMode;
				form.ShowDialog();
			}
		}

		private void ButtonDORSANO_Click(object sender, System.EventArgs e)
		{
			
			ZaldeBex.Base.Production frm=new  ZaldeBex.Base.Production();
			frm.ShowDialog();
		}

		private void min_Click(object sender, System.EventArgs e)
		{
			this.Visible=false;
		}
		private void close_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		/// <summary>
		/// Hides every form in Forms, the main window included, since Form1_Load adds it.
		/// </summary>
		public static void Min()
		{
			
			for(int i=0;i<Forms.Count;i++)
			{
				Forms.GetForm(i).Visible=false;
								
			}
			GC.Collect();

		}
	
		private void notifyIcon1_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Visible=true;
			// Same restore pass as the tray single click; disposed forms are skipped but stay in
			// the collection.
			for(int i=0;i<Forms.Count;i++)
			{
				if(!Forms.GetForm(i).IsDisposed)
				{
					Forms.GetForm(i).Visible=true;
					if(Forms.GetForm(i).Name==ActiveFormName)
					{
						Forms.GetForm(i).Activate();
					}		
				}
			}
		}

		private void ToolStripMenuItemExit_Click(object sender, System.EventArgs e)
		{
			// Exit closes all open forms and ends the message loop.
			Application.Exit();
		}

		private void toolStripMenuItemRegister_Click(object sender, System.EventArgs e)
		{
			Register frm=new Register();
			frm.ShowDialog();
		}

		private void toolStripMenuItemOpen_Click(object sender, System.EventArgs e)
		{
			this.Visible=true;
			for(int i=0;i<Forms.Count;i++)
			{
				if(!Forms.GetForm(i).IsDisposed)
				{
					Forms.GetForm(i).Visible=true;
					if(Forms.GetForm(i).Name==ActiveFormName)
					{
						Forms.GetForm(i).Activate();
					}		
				}
			}
		}

		private void toolStripMenuItemAbout_Click(object sender, System.EventArgs e)
		{
			About frm=new About();
			frm.ShowDialog();
		}

		private void label1_Click(object sender, System.EventArgs e)
		{
			// Starts Internet Explorer as a separate process on the site address.
			System.Diagnostics.Process.Start("IEXPLORE.EXE","http://www.decor-service.example");
		}
	}
}
