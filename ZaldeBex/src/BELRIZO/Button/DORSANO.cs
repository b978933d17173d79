namespace BELRIZO.Button
{
	/// <summary>启动界面按钮，图片取自资源 ButtonDORSANO。</summary>
	public class DORSANO : LauncherButton
	{
		public DORSANO() : base("ButtonDORSANO") { }
	}
}
