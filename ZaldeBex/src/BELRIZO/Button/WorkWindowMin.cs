namespace BELRIZO.Button
{
	/// <summary>工作窗口（1024×768）的最小化按钮，24×24。</summary>
	public class WorkWindowMin : TitleButton
	{
		public WorkWindowMin() : base(false, 24, 24) { }
	}
}
