using System;

using Foundation;
using AppKit;

namespace macapp
{
    [Register ("MNCComplainBSP4MNCPane2")]
	public class MNCComplainBSP4MNCPane2 : NSView
    {
			public MNCComplainBSP4MNCPane2 (IntPtr handle) : base (handle)
			{
				Initialize ();
			}

			[Export ("initWithCoder:")]
			public MNCComplainBSP4MNCPane2 (NSCoder coder) : base (coder)
			{
				Initialize ();
			}

		void Initialize ()
		{
		}
    }
}
