using com.biz.brarivan.j2pcl.math;

namespace com.biz.brarivan.cloud.beans
{
	/// <summary>
	/// B S.
	/// </summary>
	public class BSP : BrarivanArticle
	{
		public BSP() : base(BigDecimal.ZERO)
		{
		}

		//	...........	interface "IBrarivanArticle"

		public override BSP BSP0 {
			get {
				return this;
			}
		}

	}
}
