/*
 * Shows web pages in a macOS window with a vertical split view: a main web view on the left and a
 * comparison view on the right that starts hidden. A toolbar offers print, complain, compare and
 * swap. A toolbar item counts as enabled when its Action selector is set, and refreshPRDActions
 * recomputes that state after each load. It reads a prd_id parameter from print-servlet URLs and
 * enables compare when an id exists, complain when a real user is also set and no comparison is
 * active, and swap when both views show different URLs. One shared controller instance is created
 * by instance(), builds its views in AwakeFromNib and loads later URLs through browse(). It also
 * serves as the IFoodApp context, answering with localized strings, user defaults and modal
 * alerts.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using WebKit;
using ObjCRuntime;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Net;
using System.Text;
using com.biz.brarivan.cloud.app;
using com.biz.brarivan.cloud.beans;
using com.biz.brarivan.cloud.model;
using com.biz.brarivan.cloud.transactions;

namespace macapp
{
    /// <summary>
    /// Window type bound by its registered name; it adds nothing to NSWindow, and the controller's
    /// Window property casts to it.
    /// </summary>
    [Register("BrowseOnDesktop")]
    public class BrowseOnDesktop : NSWindow
    {
        public BrowseOnDesktop(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public BrowseOnDesktop(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        void ReleaseDesignerOutlets()
        {
        }
    }

    /// <summary>
    /// Besides controlling the window, it is passed as the IFoodApp context to
    /// PRDXComplainXMLDocument when a complaint is sent.
    /// </summary>
    [Register("BrowseOnDesktopController")]
    public class BrowseOnDesktopController : NSWindowController, IFoodApp, IUserCredentials, IResources, IPresentationModel
    {
        /// <summary>
        /// Shared controller: instance() sets it once, and release() clears it when the window
        /// closes (wired in Plugin), so the next request builds a new window.
        /// </summary>
        private static BrowseOnDesktopController _instance = null;
        /// <summary>
        /// URL loaded once from AwakeFromNib; it stays null for the runtime constructors, so that
        /// window opens empty.
        /// </summary>
        private readonly string startUrl;
        /// <summary>
        /// Both web views are created in AwakeFromNib; until then browse() returns without doing
        /// anything.
        /// </summary>
        private WebView myWebView1 = null;
        private WebView myWebView2 = null;
        /// <summary>
        /// _usr also decides whether complaining is possible and is served as IUserCredentials.usr.
        /// </summary>
        private string _usr = null;
        private string _pwd = null;
        /// <summary>
        /// Product id of the page in the left view, set by refreshPRDActions and read by
        /// complain().
        /// </summary>
        private string _prdid = null;
        /// <summary>
        /// A thread handed over by swap() that loads the old left URL into the right view. The left
        /// view's FinishedLoad starts it once and then clears it, so the right view reloads only
        /// after the left view has finished.
        /// </summary>
        private Thread reloadThread2;
        /// <summary>
        /// Scheduler for the UI thread; swap() posts its WebView loads through it from background
        /// threads.
        /// </summary>
        private TaskScheduler _uiScheduler;
        
        /// <summary>
        /// Hides the divider whenever the split view has one subview or fewer, or its second
        /// subview (the comparison view) is hidden.
        /// </summary>
        private sealed class BrowseOnDesktopSplitViewDelegate : NSSplitViewDelegate
        {
            public override bool ShouldHideDivider(NSSplitView splitView, nint dividerIndex)
            {
                if (splitView.Subviews.Length <= 1)
                {
                    return true;
                }
                return splitView.Subviews [1].Hidden;
            }
        }

        /// <summary>
        /// Reports a hidden subview as collapsed, so the split view lays out the hidden comparison
        /// view as collapsed.
        /// </summary>
        private sealed class BrowseOnDesktopSplitView : NSSplitView
        {
            public override bool IsSubviewCollapsed(NSView subview)
            {
                return subview.Hidden;
            }
        }

        /// <summary>
        /// Holds the four fixed toolbar items and targets them at itself, so the exported print:,
        /// complain:, compare: and swap: methods below handle the clicks.
        /// </summary>
        private sealed class BrowseOnDesktopToolbar : NSToolbar
        {
            private readonly BrowseOnDesktopController _controller;
            private readonly NSToolbarItem[] _items;
            private readonly WebView _webview1;
            private readonly WebView _webview2;
            private readonly NSSplitView _splitView;

            /// <summary>
            /// Indexes into _items that follow the array order; index 0 is print.
            /// </summary>
            private const int COMPLAIN_BTN = 1;
            private const int COMPARE_BTN = 2;
            private const int SWAP_BTN = 3;

            public BrowseOnDesktopToolbar(BrowseOnDesktopController outer, WebView awebview1, WebView awebview2,
                NSSplitView splitView)
                : base("BrowseOnDesktopToolbar")
            {
                _controller = outer;
                _webview1 = awebview1;
                _webview2 = awebview2;
                _splitView = splitView;
                // Print always has an action. The other three start with a null Action and stay
                // disabled until refreshPRDActions enables them.
                _items = new NSToolbarItem[]
                {
                    new NSToolbarItem("printtoolbaritem")
                    {
                        Label = NSBundle.MainBundle.LocalizedString("action_browser_print_preview_short", ""),
                        Image = new NSImage("Images/vector_66_15-128.png"),
                        PaletteLabel = NSBundle.MainBundle.LocalizedString("action_browser_print_preview", ""),
                        ToolTip = NSBundle.MainBundle.LocalizedString("action_browser_print_preview", ""),
                        Target = this,
                        Action = new Selector("print:")
                    },
                    new NSToolbarItem("complaintoolbaritem")
                    {
                        Label = NSBundle.MainBundle.LocalizedString("action_menu_plb_ins_complain_short", ""),
                        Image = new NSImage("Images/Toolbar_complain.png"),
                        PaletteLabel = NSBundle.MainBundle.LocalizedString("action_menu_plb_ins_complain", ""),
                        ToolTip = NSBundle.MainBundle.LocalizedString("action_menu_plb_ins_complain", ""),
                        Target = this,
                        Action = null
                    },
                    new NSToolbarItem("comparetoolbaritem")
                    {
                        Label = NSBundle.MainBundle.LocalizedString("action_menu_plb_ins_compare_short", ""),
                        Image = new NSImage("Images/ic_compare_arrows_black_36dp_2x.png"),
                        PaletteLabel = NSBundle.MainBundle.LocalizedString("action_menu_plb_ins_compare_short", ""),
                        ToolTip = NSBundle.MainBundle.LocalizedString("action_menu_plb_ins_compare_short", ""),
                        Target = this,
                        Action = null
                    },
                    new NSToolbarItem("swaptoolbaritem")
                    {
                        Label = NSBundle.MainBundle.LocalizedString("action_menu_plb_ins_swap_short", ""),
                        Image = new NSImage("Images/ic_swap_horiz_black_36dp_2x.png"),
                        PaletteLabel = NSBundle.MainBundle.LocalizedString("action_menu_plb_ins_swap_short", ""),
                        ToolTip = NSBundle.MainBundle.LocalizedString("action_menu_plb_ins_swap_short", ""),
                        Target = this,
                        Action = null
                    }
                };
            }

            /// <summary>
            /// Items and VisibleItems return the same array, so all four items always show.
            /// </summary>
            public override NSToolbarItem[] Items
            {
                get { return _items; }
            }

            public override NSToolbarItem[] VisibleItems
            {
                get { return _items; }
            }

            /// <summary>
            /// True while compare() has the comparison view shown; refreshPRDActions uses it to
            /// tell a comparison load from a normal one.
            /// </summary>
            public bool CompareChecked { get; set; }
            /// <summary>
            /// Each Enabled getter reads the Action selector, so enabled state is stored in one
            /// place only.
            /// </summary>
            public bool ComplainEnabled
            {
                get { return _items[COMPLAIN_BTN].Action != null; }
            }
            public bool CompareEnabled
            {
                get { return _items[COMPARE_BTN].Action != null; }
            }
            public bool SwapEnabled
            {
                get { return _items[SWAP_BTN].Action != null; }
            }

            /// <summary>
            /// Each setter assigns a selector that matches an Export below, or null to disable the
            /// item.
            /// </summary>
            public void setComplainEnabled(bool flag)
            {
                if (!flag)
                {
                    _items[COMPLAIN_BTN].Action = null;
                }
                else
                {
                    _items[COMPLAIN_BTN].Action = new Selector("complain:");
                }
            }
            public void setCompareEnabled(bool flag)
            {
                if (!flag)
                {
                    _items[COMPARE_BTN].Action = null;
                }
                else
                {
                    _items[COMPARE_BTN].Action = new Selector("compare:");
                }
            }
            public void setSwapEnabled(bool flag)
            {
                if (!flag)
                {
                    _items[SWAP_BTN].Action = null;
                }
                else
                {
                    _items[SWAP_BTN].Action = new Selector("swap:");
                }
            }

            [Export ("print:")]
            public void print(NSObject id)
            {
                try
                {
                    // Prints the left view's document, showing the print panel; failures go to the
                    // controller's alert.
                    NSPrintOperation po = NSPrintOperation.FromView(_webview1.MainFrame.FrameView.DocumentView);
                    po.ShowsPrintPanel = true;
                    po.RunOperation();
                }
                catch (Exception e)
                {
                    _controller.handleException(e);
                }
            }
            
            [Export ("complain:")]
            public void complain(NSObject id)
            {
                try
                {
                    // Uses the product id of the left page recorded by the last refresh.
                    PRD prd = new PRD(_controller._prdid);
                    MNCComplainBSP4MNCPane2Controller paneController = new MNCComplainBSP4MNCPane2Controller();
                    NSAlert nsAlert = new NSAlert
                    {
                        MessageText = NSBundle.MainBundle.LocalizedString("action_menu_plb_ins_complain", ""),
                        AccessoryView = paneController.View
                    };
                    nsAlert.AddButton(NSBundle.MainBundle.LocalizedString("action_menu_plb_ins_complain_send", ""));
                    nsAlert.AddButton(NSBundle.MainBundle.LocalizedString("action_menu_plb_ins_complain_cancel", ""));
                    // Anything other than the first (send) button cancels without sending.
                    if (nsAlert.RunModal() != (int)NSAlertButtonReturn.First)
                    {
                        return;
                    }
                    // Checkbox index ix maps to attribute id ix + 1; for example, the second
                    // checkbox, index 1, sets id 2.
                    for (int ix = 0; ix < paneController.View.Checkboxes.Length; ix++)
                    {
                        prd.ComplainedAboutAttribute(ix + 1, paneController.View.Checkboxes[ix].State == NSCellStateValue.On);
                    }
                    prd.ComplainRemark = paneController.View.Remark.StringValue;
                    string xml = new PRDXComplainXMLDocument(_controller).createXMLMessage(prd);
                    // A null document means nothing is uploaded.
                    if (xml != null)
                    {
                        using (WebClient webClient = new WebClient())
                        {
                            // The body is encoded as ISO-8859-1 to match the declared charset;
                            // UploadData posts it to FoodAppConstant.CODEBASE_ORDER.
                            webClient.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=ISO-8859-1";
                            webClient.UploadData(FoodAppConstant.CODEBASE_ORDER, Encoding.GetEncoding("ISO-8859-1").GetBytes(xml));
                        }
                    }
                }
                catch (Exception e)
                {
                    _controller.handleException(e);
                }
            }
            
            [Export ("compare:")]
            public void compare(NSObject id)
            {
                try
                {
                    // Toggles the comparison view and mirrors its visibility in CompareChecked.
                    _webview2.Hidden = !_webview2.Hidden;
                    CompareChecked = !_webview2.Hidden;
                    if (!_webview2.Hidden)
                    {
                        // Places the divider at half the width; for a 1200-point split view, that
                        // is 600.
                        _splitView.SetPositionOfDivider(_splitView.Frame.Width/2.0f, 0);
                    }
                    _splitView.AdjustSubviews();
                    // Complain and swap availability depend on CompareChecked and on visibility,
                    // so the actions are recomputed from the left URL.
                    _controller.refreshPRDActions();
                }
                catch
                {
                }
            }
            
            [Export ("swap:")]
            public void swap(NSObject id)
            {
                try
                {
                    // Both URLs are read before the blank loads below, which replace each view's
                    // MainFrameUrl.
                    string uri1 = _webview1.MainFrameUrl;
                    string uri2 = _webview2.MainFrameUrl;

                    _webview1.MainFrame.LoadRequest(new NSUrlRequest(new NSUrl("about:blank")));
                    _webview2.MainFrame.LoadRequest(new NSUrlRequest(new NSUrl("about:blank")));

                    // Built here but not started; it only runs once the left view finishes loading
                    // uri2.
                    Thread th2 = new Thread(() => {
                        Thread.Sleep(TimeSpan.FromMilliseconds(50));
                        Task.Factory.StartNew(() => { 
                            try {
                                if (uri1 != null)
                                {
                                    _webview2.MainFrame.LoadRequest(new NSUrlRequest(new NSUrl(uri1)));
                                }
                            }
                            catch
                            {
                            }
                            return;
                        }, CancellationToken.None, TaskCreationOptions.None, _controller._uiScheduler);
                    });
                    // Started at once. It waits 50 ms and then posts the left-view load to the UI
                    // scheduler, because WebViews are used on the UI thread.
                    new Thread(() => {
                        Thread.Sleep(TimeSpan.FromMilliseconds(50));
                        Task.Factory.StartNew(() => {
                            try {
                                if (uri2 != null) 
                                {
                                    // Handed over before the load starts, so it is in place when
                                    // that load's FinishedLoad fires.
                                    _controller.reloadThread2 = th2;
                                    _webview1.MainFrame.LoadRequest(new NSUrlRequest(new NSUrl(uri2)));
	                            }
                            }
                            catch
                            {
                            }
                            return;
                        }, CancellationToken.None, TaskCreationOptions.None, _controller._uiScheduler);
                    }).Start();
                }
                catch
                {
                }
            }
        }

        private sealed class BrowseOnDesktopToolbarDelegate : NSToolbarDelegate
        {
            /// <summary>
            /// Allowed and default lists both name all four identifiers used by
            /// BrowseOnDesktopToolbar's items.
            /// </summary>
            public override string[] AllowedItemIdentifiers(NSToolbar toolbar)
            {
                return new string[] {"printtoolbaritem", "complaintoolbaritem", "comparetoolbaritem", "swaptoolbaritem"};
            }

            public override string[] DefaultItemIdentifiers(NSToolbar toolbar)
            {
                return new string[] {"printtoolbaritem", "complaintoolbaritem", "comparetoolbaritem", "swaptoolbaritem"};
            }
        }
                    
        // Called when created from unmanaged code
        public BrowseOnDesktopController(IntPtr handle) : base(handle)
		{
			// No start URL, so AwakeFromNib opens the window without loading a page.
			startUrl = null;
		}

		[Export("initWithCoder:")]
        public BrowseOnDesktopController(NSCoder coder) : base(coder)
		{
			startUrl = null;
		}

		/// <summary>
		/// Loads the "BrowseOnDesktop" nib and keeps the URL and credentials until AwakeFromNib
		/// uses them.
		/// </summary>
		public BrowseOnDesktopController(string aurl, String ausr, String apwd, TaskScheduler _uiScheduler) : base("BrowseOnDesktop")
		{
			startUrl = aurl;
			_usr = ausr;
			_pwd = apwd;
            this._uiScheduler = _uiScheduler;                        
		}

		/// <summary>
		/// Reloads the existing window with a new URL. If a comparison is active, the URL goes to
		/// the right view instead of replacing the left page.
		/// </summary>
		public void browse(string aurl, string ausr, string apwd)
		{
		    if (myWebView1 == null)
		    {
		        return;
		    }
		    if (aurl == null)
		    {
		        return;
		    }

            ((BrowseOnDesktopToolbar)Window.Toolbar).setComplainEnabled(false);
		    _usr = ausr;
		    _pwd = apwd;
            // Forgets the previous product and any pending swap reload.
            _prdid = null;
		    reloadThread2 = null;

            var clearComparisonOnLoad = false;
            try
            {
                // Remembers a real user name in user defaults; blank names and the literal "usr"
                // are not stored.
                if ((!String.IsNullOrWhiteSpace(ausr)) && (!"usr".Equals(ausr)))
                {
                    NSUserDefaults.StandardUserDefaults.SetString(ausr, "welmeZo.usr");
                }                
            }
            catch
            {
            }
            
            // Removes cookies for that URL whose names start with JSESSIONID, ignoring case, so no
            // earlier session cookie is sent with this load.
            var cStorage = NSHttpCookieStorage.SharedStorage;
            foreach (var cookie in cStorage.CookiesForUrl(new NSUrl(aurl, "/").AbsoluteUrl))
            {
                if (cookie.Name.ToUpper().StartsWith("JSESSIONID"))
                {
                    cStorage.DeleteCookie(cookie);
                }
            }

            try
            {
                string atmpprdid = null;
                // Refreshes before loading, to learn the product id and whether this load is a
                // comparison, which means CompareChecked is set and an id is present.
                refreshPRDActions(new Uri(aurl), out atmpprdid, out clearComparisonOnLoad);
                if (!String.IsNullOrWhiteSpace(atmpprdid))
                {
                    // Puts the id into the path:
                    // ".../PrinsPrintServlet/prins_datasheet_all.jsp?prd_id=42" becomes
                    // ".../PrinsPrintServlet/42/prins_datasheet_all.jsp?prd_id=42".
                    aurl = aurl.Replace("PrinsPrintServlet/prins_datasheet_all.jsp",
                        "PrinsPrintServlet/" + atmpprdid + "/prins_datasheet_all.jsp");
                }
            }
            catch
            {
            }
                        
            // Toggles the comparison view when its visibility disagrees with the load. A
            // comparison load shows it; a normal load hides it. compare() also refreshes _prdid
            // from the left URL.
            if (myWebView2.Hidden == clearComparisonOnLoad)
		    {
		        ((BrowseOnDesktopToolbar)Window.Toolbar).compare(null);
            }

            try
            {
                // A normal load replaces the left page and leaves comparison mode; a comparison
                // load goes to the right view, so the left page stays.
                if (!clearComparisonOnLoad)
				{
					myWebView1.MainFrame.LoadRequest(new NSUrlRequest(new NSUrl(aurl)));
					((BrowseOnDesktopToolbar)Window.Toolbar).CompareChecked = false;
				}
				else
				{
					myWebView2.MainFrame.LoadRequest(new NSUrlRequest(new NSUrl(aurl)));
				}
            }
            catch (Exception e)
            {
                handleException(e);
            }

		    try
		    {
		        // After a normal load, the actions and _prdid are recomputed from the final URL;
		        // CompareChecked is false by now, so comparison is off.
		        if (!clearComparisonOnLoad)
		        {
		            refreshPRDActions(new Uri(aurl), out _prdid, out clearComparisonOnLoad);
		        }
		    }
		    catch
		    {
		    }
		}
		
		/// <summary>
		/// All three context providers are this controller itself.
		/// </summary>
		IUserCredentials IFoodApp.UserCredentials { get { return this; } }

		IResources IFoodApp.Resources { get { return this; } }

		IPresentationModel IFoodApp.PresentationModel { get { return this; } }

		/// <summary>
		/// Shares _usr with browse() and with the complaint check in refreshPRDActions.
		/// </summary>
		string IUserCredentials.usr
		{
			get { return _usr; }
			set { _usr = value; }
		}

		public string getString(string idres)
		{
			// Looks the id up in the main bundle's localized strings, with an empty comment.
			return NSBundle.MainBundle.LocalizedString(idres, "");
		}

		public string getPrefString(string qualifier, string defvalue)
		{
			// Returns the stored user default, or defvalue when the key has no string.
			return NSUserDefaults.StandardUserDefaults.StringForKey(qualifier) ?? defvalue;
		}

		public void handleException(Exception exc)
		{
			// Shows the message in a modal alert that blocks until OK is pressed.
			NSAlert nsAlert = new NSAlert
			{
				InformativeText = exc.Message
			};
			nsAlert.AddButton("OK");
			nsAlert.RunModal();
		}

		/// <summary>
		/// Only clears the shared reference; the window itself is not closed here.
		/// </summary>
		public void release()
		{
			_instance = null;
		}
		
		public static BrowseOnDesktopController currentInstance()
		{
			return _instance;
		}
		
		/// <summary>
		/// Creates the controller only on the first call; later calls ignore their arguments and
		/// return the existing instance.
		/// </summary>
		public static BrowseOnDesktopController instance(string astarturl, String ausr, String apwd, TaskScheduler _uiScheduler)
		{
			if (_instance == null) 
			{
				_instance = new BrowseOnDesktopController(astarturl, ausr, apwd, _uiScheduler);
			}
			return _instance;
		}

		/// <summary>
		/// Order matters here. The web views exist before the toolbar that holds them, and the
		/// toolbar is installed before browse(), which casts Window.Toolbar.
		/// </summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			
			// The window takes three quarters of the screen; a 1440 by 900 screen gives 1080 by
			// 675.
			nfloat scrnWidth = Window.Screen.Frame.Width * 3 / 4;
            nfloat scrnHeight = Window.Screen.Frame.Height * 3 / 4;

		    NSSplitView splitView = new BrowseOnDesktopSplitView();
		    splitView.IsVertical = true;

			myWebView1 = new WebView();

			myWebView2 = new WebView();

			splitView.AddArrangedSubview (myWebView1);
			splitView.AddArrangedSubview (myWebView2);

			// The comparison view starts hidden, so the window opens with comparison off.
			myWebView2.Hidden = true;					            
			splitView.Delegate = new BrowseOnDesktopSplitViewDelegate();
			
            Window.ContentView = splitView;

		    NSToolbar toolbar = new BrowseOnDesktopToolbar(this, myWebView1, myWebView2, splitView);
		    toolbar.Delegate = new BrowseOnDesktopToolbarDelegate();
		    Window.Toolbar = toolbar;

			if (startUrl != null)
            {
				browse(startUrl, _usr, _pwd);
            }
						
			ShouldCascadeWindows = false;
			// Places the window 10 points from the left and 10 below the top, since Cocoa's origin
			// is bottom-left: 900 - 10 - 675 = 215.
			Window.SetFrame(new CGRect(10, Window.Screen.Frame.Height-10-scrnHeight, scrnWidth, scrnHeight), true);
			
			Window.Title = NSBundle.MainBundle.LocalizedString("action_browser_title_default", "");
			
			NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
			
			// When the left page finishes, the title becomes the page title or the default, and
			// the actions follow the loaded URL.
			myWebView1.FinishedLoad += (object sender, WebFrameEventArgs e) => {
				Window.Title = String.IsNullOrWhiteSpace(myWebView1.MainFrameTitle) ? 
					NSBundle.MainBundle.LocalizedString("action_browser_title_default", "") : myWebView1.MainFrameTitle;
				try {
					var onLoadClearComparisonOnLoad = false;
					refreshPRDActions(myWebView1.MainFrameUrl, out _prdid, out onLoadClearComparisonOnLoad);		
				}
				catch {
				}
				try {
					// Starts the right-view reload queued by swap(), now that the left view has
					// loaded.
					if (reloadThread2 != null) {
						reloadThread2.Start();
					}
				}
				catch {
				}
				finally {
				    // Cleared in finally so the thread is started at most once; a second
				    // Thread.Start would throw.
				    reloadThread2 = null;
				}
            };

			// A finished right-view load can only change swap availability.
			myWebView2.FinishedLoad += (object sender, WebFrameEventArgs e) => {
				try {
					refreshPRDExchangeAction();
				}
				catch {
				}
			};
        }
		
		public new BrowseOnDesktop Window {
			get { return (BrowseOnDesktop)base.Window; }
		}

        /// <summary>
        /// Swap needs compare enabled, the comparison view visible, and both views showing
        /// different, non-null URLs.
        /// </summary>
        private void refreshPRDExchangeAction()
        {
            ((BrowseOnDesktopToolbar)Window.Toolbar).setSwapEnabled(
	            ((BrowseOnDesktopToolbar)Window.Toolbar).CompareEnabled && 
	            (!myWebView2.Hidden) && 
	            (myWebView1.MainFrameUrl != null) && (myWebView2.MainFrameUrl != null) &&
	            (!myWebView1.MainFrameUrl.Equals(myWebView2.MainFrameUrl))
                );
        }

		/// <summary>
		/// Refreshes from the left URL into _prdid; any error leaves the result false.
		/// </summary>
		private bool refreshPRDActions()
		{
		    try
		    {
		        bool comparingPrds;
		        return refreshPRDActions(myWebView1.MainFrameUrl, out _prdid, out comparingPrds);
		    }
		    catch
		    {
		    }
		    return false;
		}

	    private bool refreshPRDActions(string aurl, out string aprdid, out bool comparingPrds)
	    {
	        // A null string becomes a null Uri, which leaves every action disabled.
	        return refreshPRDActions(aurl != null ? new Uri(aurl) : null, out aprdid, out comparingPrds);
	    }

        private bool refreshPRDActions(Uri auri, out string aprdid, out bool comparingPrds)
	    {
	        ((BrowseOnDesktopToolbar) Window.Toolbar).setComplainEnabled(false);
            ((BrowseOnDesktopToolbar)Window.Toolbar).setCompareEnabled(false);
            ((BrowseOnDesktopToolbar)Window.Toolbar).setSwapEnabled(false);
            
            // All three actions are disabled and the outputs reset first, so each early return
            // leaves a consistent state.
            aprdid = null;
            
            comparingPrds = false;
            
            if (auri == null)
            {
                return false;
            }

            var url = auri.AbsoluteUri;

	        // Only print-servlet URLs carry product actions; other pages return false with
	        // everything disabled.
	        if (url.Contains("/PrinsPrintServlet/"))
	        {
	            // Splitting on a capturing pattern keeps the captured value. For example,
	            // "...jsp?prd_id=42" plus "&" splits into three parts, with "42" in the middle;
	            // zero or two matches give another count and no id.
	            String[] prdid_parts = Regex.Split(url + "&", @"[\&?|\??](?i)" + "prd_id" + @"=([^\&]*)[\&?]");

                if ((prdid_parts != null) && (prdid_parts.Length == 3))
                {
                    aprdid = Uri.UnescapeDataString(prdid_parts[1]);
                }

                var prdidExists = !String.IsNullOrWhiteSpace(aprdid);

                // Complaining needs an id and a real user, meaning neither blank nor the literal
                // "usr".
                var compEnabled =
                    prdidExists && !String.IsNullOrWhiteSpace(_usr) && !"usr".Equals(_usr);

                ((BrowseOnDesktopToolbar)Window.Toolbar).setCompareEnabled(!String.IsNullOrWhiteSpace(aprdid));
                
                // A comparison is active only when the comparison view is checked and the URL has
                // an id; complaining is then turned off.
                comparingPrds = ((BrowseOnDesktopToolbar) Window.Toolbar).CompareChecked && prdidExists;
                compEnabled &= !comparingPrds;
                
                ((BrowseOnDesktopToolbar) Window.Toolbar).setComplainEnabled(compEnabled);

                refreshPRDExchangeAction();

                // Returns true for any print-servlet URL, even one without an id.
                return true;
	        }

	        return false;	        
	    }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
