namespace BELRIZO.Button
{
	/// <summary>工作窗口（1024×768）的关闭按钮，24×24。</summary>
	public class WorkWindowClose : TitleButton
	{
		public WorkWindowClose() : base(true, 24, 24) { }
	}
}
