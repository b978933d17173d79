namespace BELRIZO.Button
{
	/// <summary>
	/// 带文字的皮肤按钮。ButtonText 就是构造时的文字，界面按它分派（文字须一字不差，包括空格）。
	/// </summary>
	public class CaptionButton : Interop.Library.Button
	{
		protected CaptionButton(string text, int width, int height) : base(text, width, height)
		{
		}

		public string ButtonText
		{
			get { return Text; }
		}
	}
}
