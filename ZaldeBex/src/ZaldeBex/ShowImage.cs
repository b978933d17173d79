namespace ZaldeBex.Material
{
	/// <summary>
	/// 图像查看（主材选择中使用的名称）。
	/// </summary>
	public class ShowImage : GALDALOR.ShowImage
	{
	}
}

namespace ZaldeBex.houseMeterial
{
	/// <summary>
	/// 图像查看（家居选择中使用的名称）。
	/// </summary>
	public class ShowImage : GALDALOR.ShowImage
	{
	}
}
