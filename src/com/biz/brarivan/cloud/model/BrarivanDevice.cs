/*
 * Static holders for device idiom and platform, read into outgoing complaint XML.
 */
using Foundation;

namespace com.biz.brarivan.cloud.model
{
	public static class BrarivanDevice
	{
		public static BrarivanTargetIdiom Idiom { get; set; }
		public static BrarivanTargetPlatform OS { get; set; }
	}
}
