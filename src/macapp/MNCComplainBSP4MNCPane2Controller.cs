/*
 * Loads the MNCComplainBSP4MNCPane2 nib from the main bundle and exposes its view typed as that
 * pane, so callers read Checkboxes and Remark directly.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace macapp
{
    [Register ("MNCComplainBSP4MNCPane2Controller")]
	public class MNCComplainBSP4MNCPane2Controller : NSViewController
	{
			public MNCComplainBSP4MNCPane2Controller (IntPtr handle) : base (handle)
			{
				Initialize ();
			}

			[Export ("initWithCoder:")]
			public MNCComplainBSP4MNCPane2Controller (NSCoder coder) : base (coder)
			{
				Initialize ();
			}

			public MNCComplainBSP4MNCPane2Controller () : base ("MNCComplainBSP4MNCPane2", NSBundle.MainBundle)
			{
				Initialize ();
			}

		void Initialize ()
		{
		}

		/// <summary>
		/// Casts base.View; reading it loads the nib's view if it is not loaded yet.
		/// </summary>
		public new MNCComplainBSP4MNCPane2 View {
			get { return (MNCComplainBSP4MNCPane2)base.View; }
		}
	}
}
