namespace ZaldeBex.Material
{
	/// <summary>主材选择所用的产品图片列表（即 BELRIZO.MaterialItemList）。</summary>
	public class MaterialItemList : BELRIZO.MaterialItemList
	{
	}

	/// <summary>主材选择所用的翻页工具条（即 BELRIZO.PageChangeToolBar）。</summary>
	public class PageChangeToolBar : BELRIZO.PageChangeToolBar
	{
	}
}
