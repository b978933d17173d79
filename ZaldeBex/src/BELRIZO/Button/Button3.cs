namespace BELRIZO.Button
{
	/// <summary>客户管理、进入报价等按钮，103×31。</summary>
	public class Button3 : CaptionButton
	{
		public Button3(string text) : base(text, 103, 31) { }
	}
}
