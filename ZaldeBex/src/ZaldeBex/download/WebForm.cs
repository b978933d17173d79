/*
 * Lets the user download documents from MainForm.WebUrl with one WebClient. On load it fetches the
 * file list as text asynchronously. The Download button or a double-click then fetches the
 * selected file into the download folder. Only one transfer runs at a time, and the file is
 * written under a ".part" name that is renamed only when the download completes. Closing the form
 * cancels any transfer in progress.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace ZaldeBex.download
{
	/// <summary>
	/// 资料下载: GET WebUrl + "/Download.aspx" answers the files offered, one name a line;
	/// GET WebUrl + "/Download.aspx?file=name" answers that file's bytes, saved into the download folder
	/// beside the exe. Errors are shown as a message.
	/// </summary>
	public class WebForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.ListBox listFiles;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Button buttonDownload;
		private System.Windows.Forms.Button buttonClose;
		private WebClient client=new WebClient();
		/// <summary>
		/// The download folder beside the exe.
		/// </summary>
		public static string DownloadPath=Path.Combine(MainForm.AppPath,"download");

		public WebForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.listFiles = new System.Windows.Forms.ListBox();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.labelStatus = new System.Windows.Forms.Label();
			this.buttonDownload = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(12, 10);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(456, 20);
			this.labelTitle.Text = "总部提供下载的资料";
			// 
			// listFiles
			// 
			this.listFiles.Location = new System.Drawing.Point(12, 36);
			this.listFiles.Name = "listFiles";
			this.listFiles.Size = new System.Drawing.Size(456, 232);
			this.listFiles.TabIndex = 0;
			this.listFiles.DoubleClick += new System.EventHandler(this.buttonDownload_Click);
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(12, 278);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(456, 18);
			// 
			// labelStatus
			// 
			this.labelStatus.Location = new System.Drawing.Point(12, 302);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(456, 18);
			this.labelStatus.Text = "正在取得下载列表……";
			// 
			// buttonDownload
			// 
			this.buttonDownload.Location = new System.Drawing.Point(312, 326);
			this.buttonDownload.Name = "buttonDownload";
			this.buttonDownload.Size = new System.Drawing.Size(75, 25);
			this.buttonDownload.TabIndex = 1;
			this.buttonDownload.Text = "下载";
			this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(393, 326);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 25);
			this.buttonClose.TabIndex = 2;
			this.buttonClose.Text = "关闭";
			// 
			// WebForm
			// 
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(480, 362);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.listFiles);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.labelStatus);
			this.Controls.Add(this.buttonDownload);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("宋体", 9F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WebForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "资料下载";
			this.Load += new System.EventHandler(this.WebForm_Load);
			this.Closed += new System.EventHandler(this.WebForm_Closed);
			this.ResumeLayout(false);
		}

		private void WebForm_Load(object sender, EventArgs e)
		{
			// The handlers are attached before DownloadStringAsync starts, so none of the client's
			// completion or progress events can be missed.
			client.Encoding=Encoding.UTF8;
			client.DownloadStringCompleted+=new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
			client.DownloadProgressChanged+=new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
			client.DownloadFileCompleted+=new System.ComponentModel.AsyncCompletedEventHandler(client_DownloadFileCompleted);
			try
			{
				client.DownloadStringAsync(new Uri(MainForm.WebUrl+"/Download.aspx"));
			}
			catch(Exception ex)
			{
				ShowError("不能取得下载列表：",ex);
			}
		}

		//下载列表
		private void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
		{
			// The list arrives after an async call and can come back after the form has closed. In
			// that case, or when the call was cancelled, nothing is shown.
			if(IsDisposed || e.Cancelled)return;
			if(e.Error!=null)
			{
				ShowError("不能取得下载列表：",e.Error);
				return;
			}
			foreach(string line in e.Result.Split('\n'))
			{
				// Trimming removes the "\r" left on each line when the list uses CRLF line ends,
				// and blank lines are skipped.
				if(line.Trim()!="")listFiles.Items.Add(line.Trim());
			}
			labelStatus.Text=listFiles.Items.Count==0?"目前没有可下载的资料。":"请选择要下载的资料。";
			if(listFiles.Items.Count>0)listFiles.SelectedIndex=0;
		}

		private void buttonDownload_Click(object sender, EventArgs e)
		{
			// The shared client runs only one operation at a time. A click while it is busy,
			// including before the list has arrived, is ignored.
			if(client.IsBusy)return;
			if(listFiles.SelectedItem==null)
			{
				MessageBox.Show("请选择要下载的资料。","示例",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				return;
			}
			string name=listFiles.SelectedItem.ToString();
			try
			{
				Directory.CreateDirectory(DownloadPath);
				progressBar.Value=0;
				labelStatus.Text="正在下载 "+name+" ……";
				// The name is escaped for the query string, for example "a b.doc" becomes
				// "a%20b.doc". It is also passed as the user state so that the completion handler
				// can rebuild the local path.
				client.DownloadFileAsync(new Uri(MainForm.WebUrl+"/Download.aspx?file="+Uri.EscapeDataString(name)),
					Path.Combine(DownloadPath,Path.GetFileName(name))+".part",name);
			}
			catch(Exception ex)
			{
				ShowError("下载失败：",ex);
			}
		}

		private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			if(!IsDisposed)progressBar.Value=e.ProgressPercentage;
		}

		private void client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			// The file came down under a temporary name; only a complete download replaces the earlier copy.
			string file=Path.Combine(DownloadPath,Path.GetFileName((string)e.UserState));
			// These file steps run before the IsDisposed check, so a download cancelled by closing
			// the form still has its ".part" file removed.
			if(e.Cancelled || e.Error!=null)File.Delete(file+".part");
			else{File.Delete(file);File.Move(file+".part",file);}
			if(IsDisposed || e.Cancelled)return;
			if(e.Error!=null)
			{
				ShowError("下载失败：",e.Error);
				return;
			}
			progressBar.Value=100;
			labelStatus.Text="下载完成："+file;
		}

		private void ShowError(string text,Exception ex)
		{
			labelStatus.Text=text+ex.Message;
			MessageBox.Show(text+ex.Message,"示例",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
		}

		private void WebForm_Closed(object sender, EventArgs e)
		{
			// A transfer cancelled here reports Cancelled to the completion handler, which removes
			// its ".part" file and then returns without updating the closed form.
			client.CancelAsync();
			client.Dispose();
		}
	}
}
