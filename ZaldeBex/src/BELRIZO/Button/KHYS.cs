namespace BELRIZO.Button
{
	/// <summary>启动界面按钮，图片取自资源 ButtonKHYS。</summary>
	public class KHYS : LauncherButton
	{
		public KHYS() : base("ButtonKHYS") { }
	}
}
