/*
 * Turns the MainWindow nib's window into a small splash: a 214 by 42 image, centred on the screen
 * and kept above other windows.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;

namespace macapp
{
    [Register ("MainWindowController")]
	public class MainWindowController : NSWindowController
	{
		public MainWindowController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public MainWindowController (NSCoder coder) : base (coder)
		{
		}

		public MainWindowController () : base ("MainWindow")
		{
            
		}
		
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib();		
			
			ShouldCascadeWindows = false;
			
			
			// The image is shown unscaled at the window's full 214 by 42 size.
			NSImageView img = new NSImageView(new CGRect(0, 0, 214, 42));
			img.ImageScaling = NSImageScale.None;
            img.Image = new NSImage("Images/datenladen.gif");
            
            // Centres the window by subtracting half its size, 107 and 21, from the screen's
            // centre; a 1440-wide screen gives x = 613.
            var posx  = Window.Screen.Frame.Width/2-107;
            var posy  = Window.Screen.Frame.Height/2-21;
            Window.ContentView.AddSubview(img);	
            Window.SetFrame(new CGRect(posx, posy, 214, 42),true);
            // The screen-saver level keeps the splash above normal and floating windows.
            Window.Level = NSWindowLevel.ScreenSaver;
            			
		}
		
		public new MainWindow Window {
			get { return (MainWindow)base.Window; }
		}
	}
}
