namespace BELRIZO.Button
{
	/// <summary>工作窗口（1024×768）的最小化按钮，24×24。</summary>
	public class Min1 : TitleButton
	{
		public Min1() : base(false, 24, 24) { }
	}
}
