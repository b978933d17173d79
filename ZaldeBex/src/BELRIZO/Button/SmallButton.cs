namespace BELRIZO.Button
{
	/// <summary>工程类别按钮，73×24。</summary>
	public class SmallButton : CaptionButton
	{
		public SmallButton(string text) : base(text, 73, 24) { }
	}
}
