namespace BELRIZO.Button
{
	/// <summary>启动界面按钮，图片取自资源 ButtonYSGJ。</summary>
	public class YSGJ : LauncherButton
	{
		public YSGJ() : base("ButtonYSGJ") { }
	}
}
