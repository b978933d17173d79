/*
 * A dialog that fetches a text message for the current user with one asynchronous POST when it
 * loads, and shows the reply in a read-only box. A failed call, an empty reply and cancellation
 * each end differently in the completion handler. Closing the form cancels the request and
 * disposes the client.
 */
using System;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace ZaldeBex
{
	/// <summary>
	/// 总部消息: posts the user ID as MainForm.callHttp does ("&lt;r&gt;&lt;ID&gt;&lt;![CDATA[id]]&gt;&lt;/ID&gt;&lt;/r&gt;",
	/// text/xml, UTF-8) to WebUrl + "/Message.aspx" in the background and shows the reply text.
	/// </summary>
	public class NetMessage : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.TextBox textMessage;
		private System.Windows.Forms.Button buttonClose;
		private WebClient client=new WebClient();

		public NetMessage()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.textMessage = new System.Windows.Forms.TextBox();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(12, 10);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(456, 20);
			this.labelTitle.Text = "总部消息";
			// 
			// textMessage
			// 
			this.textMessage.BackColor = System.Drawing.Color.White;
			this.textMessage.Location = new System.Drawing.Point(12, 36);
			this.textMessage.Multiline = true;
			this.textMessage.Name = "textMessage";
			this.textMessage.ReadOnly = true;
			this.textMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textMessage.Size = new System.Drawing.Size(456, 280);
			this.textMessage.TabIndex = 1;
			this.textMessage.Text = "正在接收总部消息……";
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(393, 326);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 25);
			this.buttonClose.TabIndex = 0;
			this.buttonClose.Text = "关闭";
			// 
			// NetMessage
			// 
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(480, 362);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.textMessage);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("宋体", 9F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NetMessage";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "总部消息";
			this.Load += new System.EventHandler(this.NetMessage_Load);
			this.Closed += new System.EventHandler(this.NetMessage_Closed);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void NetMessage_Load(object sender, EventArgs e)
		{
			string mes="<r><ID><![CDATA["+MainForm.UserID+"]]></ID></r>";
			client.Encoding=Encoding.UTF8;
			client.Headers[HttpRequestHeader.ContentType]="text/xml";
			client.UploadStringCompleted+=new UploadStringCompletedEventHandler(client_UploadStringCompleted);
			try
			{
				client.UploadStringAsync(new Uri(MainForm.WebUrl+"/Message.aspx"),"POST",mes);
			}
			catch(Exception ex)
			{
				textMessage.Text="不能连接总部服务器，没有收到消息。\r\n"+ex.Message;
			}
		}

		//收到回复（在界面线程上）
		private void client_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
		{
			// The reply can arrive after the form has closed; in that case, or after a cancel, the
			// box is left alone.
			if(IsDisposed || e.Cancelled)return;
			// The reply's line breaks are first collapsed to LF and then expanded to CRLF, so the
			// multiline box breaks on both kinds without doubling any of them.
			if(e.Error!=null)
				textMessage.Text="不能连接总部服务器，没有收到消息。\r\n"+e.Error.Message;
			else if(e.Result.Trim()=="")
				textMessage.Text="目前没有总部消息。";
			else
				textMessage.Text=e.Result.Replace("\r\n","\n").Replace("\n","\r\n");
		}

		private void NetMessage_Closed(object sender, EventArgs e)
		{
			client.CancelAsync();
			client.Dispose();
		}
	}
}
