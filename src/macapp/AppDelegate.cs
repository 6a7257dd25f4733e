/*
 * Application delegate that registers for internet GetURL Apple Events before launch completes,
 * then creates the main window controller and brings its window to the front.
 */
using Foundation;
using AppKit;

using com.biz.brarivan.cloud.jnlp;

namespace macapp
{
	[Register ("AppDelegate")]

	public class AppDelegate : NSApplicationDelegate
	{
		MainWindowController mainWindowController;

		public AppDelegate ()
		{
		}

		public  override void WillFinishLaunching(NSNotification notification) 
		{
			try {
				NSAppleEventManager appleEventManager = NSAppleEventManager.SharedAppleEventManager;
				ObjCRuntime.Selector sel = new ObjCRuntime.Selector("handleGetURLEvent:withReplyEvent:");
				// Registered here, before DidFinishLaunching, so a URL event arriving during
				// launch already has a handler; failures are swallowed.
				appleEventManager.SetEventHandler(this, sel, AEEventClass.Internet, AEEventID.GetUrl);
			}
			catch{}
		}

		[Export("handleGetURLEvent:withReplyEvent:")]
		public void handleGetURLEvent(NSAppleEventDescriptor _event, NSAppleEventDescriptor replyEvent) 
		{
			try {
				string keydesc = "----";
				// Packs the four characters big-endian; '-' is 0x2D, giving 0x2D2D2D2D.
				uint keyDirectObject = (uint)(keydesc[0] << 24 | keydesc[1] << 16 | keydesc[2] << 8 | keydesc[3]);
				var urlstring = _event.ParamDescriptorForKeyword(keyDirectObject).StringValue;
			}
			catch{}
		}

		public override void DidFinishLaunching (NSNotification notification)
		{
			mainWindowController  = new MainWindowController();
			mainWindowController.Window.MakeKeyAndOrderFront(this);
		}

		public override void WillTerminate (NSNotification notification)
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
