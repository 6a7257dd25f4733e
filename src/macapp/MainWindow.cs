/*
 * Window type bound by its registered name; it adds nothing to NSWindow, and MainWindowController
 * casts its window to it.
 */
using System;

using Foundation;
using AppKit;

namespace macapp
{
    [Register ("MainWindow")]
	public class MainWindow : NSWindow
	{
		public MainWindow (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public MainWindow (NSCoder coder) : base (coder)
		{
		}

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
