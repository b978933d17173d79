namespace BELRIZO.Button
{
	/// <summary>客户管理、进入报价等按钮，103×31。</summary>
	public class LargeButton : CaptionButton
	{
		public LargeButton(string text) : base(text, 103, 31) { }
	}
}
