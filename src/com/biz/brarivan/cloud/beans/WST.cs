/*
 * Article bean with id zero whose WST0 returns itself rather than the base default.
 */
using com.biz.brarivan.j2pcl.math;

namespace com.biz.brarivan.cloud.beans
{
	/// <summary>
	/// WS.
	/// </summary>
	public class WST : BrarivanArticle
	{
		public WST() : base(BigDecimal.ZERO)
		{
		}
		//	...........	Artikel Interface

		override public WST WST0 { get { return this; } }
	}
}
