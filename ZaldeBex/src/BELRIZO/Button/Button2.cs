namespace BELRIZO.Button
{
	/// <summary>选择客户等按钮，93×26。</summary>
	public class Button2 : CaptionButton
	{
		public Button2(string text) : base(text, 93, 26) { }
	}
}
