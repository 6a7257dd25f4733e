using com.biz.brarivan.j2pcl.math;

namespace com.biz.brarivan.cloud.beans
{
	/// <summary>
	/// E K.
	/// </summary>
	public class EKP : BrarivanArticle
	{
		public EKP() : base(BigDecimal.ZERO)
		{
		}

		//	...........	interface "IBrarivanArticle"

		public override EKP EKP0 {
			get {
				return this;
			}
		}
	}
}
