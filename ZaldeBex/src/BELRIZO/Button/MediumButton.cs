namespace BELRIZO.Button
{
	/// <summary>选择客户等按钮，93×26。</summary>
	public class MediumButton : CaptionButton
	{
		public MediumButton(string text) : base(text, 93, 26) { }
	}
}
