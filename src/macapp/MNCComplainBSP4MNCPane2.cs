/*
 * Builds the complaint pane in code: four switch checkboxes labelled from localized strings,
 * stacked above a remark field with a placeholder. Both constructors run Initialize, so the
 * controls exist however the view is created.
 */
using System;
using System.Linq;

using Foundation;
using AppKit;
using CoreGraphics;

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

		/// <summary>
		/// The checkboxes in the order of the attribute ids 1 to 4 that the complaint document writes.
		/// </summary>
		public NSButton[] Checkboxes { get; private set; }

		public NSTextField Remark { get; private set; }

		void Initialize ()
		{
			Checkboxes = new string[] { "nutrients", "allergens", "additives", "allergenscode" }.Select ((name, ix) => {
				// Each row sits 26 points lower, at y = 130, 104, 78 and 52, since the origin is
				// bottom-left.
				NSButton checkbox = new NSButton (new CGRect (10, 130 - ix * 26, 300, 22)) {
					Title = NSBundle.MainBundle.LocalizedString ("action_menu_plb_ins_complain_" + name + "_chkbox", "")
				};
				checkbox.SetButtonType (NSButtonType.Switch);
				AddSubview (checkbox);
				return checkbox;
			}).ToArray ();
			Remark = new NSTextField (new CGRect (10, 10, 300, 24)) {
				PlaceholderString = NSBundle.MainBundle.LocalizedString ("action_menu_plb_ins_complain_remark", "")
			};
			AddSubview (Remark);
		}
    }
}
