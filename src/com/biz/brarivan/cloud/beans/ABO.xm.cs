/*
 * Article bean with id zero whose ABO0 returns itself and ignores assignment.
 */
using com.biz.brarivan.j2pcl.math;

namespace com.biz.brarivan.cloud.beans
{
	/// <summary>
	/// Abo.
	/// </summary>
	public class ABO : BrarivanArticle
	{
		public ABO () : base(BigDecimal.ZERO)
		{
		}

		//	...........	interface "IBrarivanArticle"

		public override ABO ABO0 {
			get {
				return this;
			}
			set {
				;
			}
		}
	}
}
