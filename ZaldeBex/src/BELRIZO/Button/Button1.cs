namespace BELRIZO.Button
{
	/// <summary>工程类别按钮，73×24。</summary>
	public class Button1 : CaptionButton
	{
		public Button1(string text) : base(text, 73, 24) { }
	}
}
