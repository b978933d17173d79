namespace BELRIZO.Button
{
	/// <summary>启动界面标题条的最小化按钮，34×19。</summary>
	public class Min : TitleButton
	{
		public Min() : base(false, 34, 19) { }
	}
}
