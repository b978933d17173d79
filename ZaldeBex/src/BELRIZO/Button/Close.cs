namespace BELRIZO.Button
{
	/// <summary>标题条的关闭按钮，26×19。</summary>
	public class Close : TitleButton
	{
		public Close() : base(true, 26, 19) { }
	}
}
