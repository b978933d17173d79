namespace BELRIZO.Button
{
	/// <summary>启动界面按钮，图片取自资源 ButtonZBXX。</summary>
	public class ZBXX : LauncherButton
	{
		public ZBXX() : base("ButtonZBXX") { }
	}
}
