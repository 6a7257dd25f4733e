// Stand-in for the macOS host (Xamarin.Mac's AppKit): headless; windows, alerts and prints are printed as lines,
// and what a user does comes in on the host input (see Host.cs).
using System.Runtime.InteropServices;
using System.Xml.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    public class NSApplicationDelegate : NSObject
    {
        public virtual void WillFinishLaunching(NSNotification notification) { }
        public virtual void DidFinishLaunching(NSNotification notification) { }
        public virtual void WillTerminate(NSNotification notification) { }
    }

    public class NSApplication : NSObject
    {
        public static NSApplication SharedApplication { get; } = new NSApplication();

        public NSApplicationDelegate Delegate { get; set; }

        /// <summary>The host starts an app in the root folder, as Launch Services does.</summary>
        public static void Init()
        {
            Directory.SetCurrentDirectory("/");
        }

        public void Run()
        {
            Host.Run(() => {
                Delegate?.WillFinishLaunching(new NSNotification());
                Delegate?.DidFinishLaunching(new NSNotification());
            });
        }

        public void Terminate(NSObject sender)
        {
            // Unlike AppKit, the delegate is not asked whether to terminate first; it is only
            // told, and the process exits at once with status 0.
            Delegate?.WillTerminate(new NSNotification());
            Console.Out.Flush();
            Environment.Exit(0);
        }

        /// <summary>
        /// Does nothing in this stub; in AppKit it makes the app the active one.
        /// </summary>
        public void ActivateIgnoringOtherApps(bool flag) { }
    }

    public class NSAlert : NSObject
    {
        readonly List<string> buttons = new List<string>();

        public string MessageText { get; set; }
        public string InformativeText { get; set; }
        public NSView AccessoryView { get; set; }

        public NSButton AddButton(string title)
        {
            buttons.Add(title);
            return new NSButton { Title = title };
        }

        /// <summary>
        /// Asks the host input for each checkbox and text field of the accessory view, then for a
        /// button number; the end of the input answers with the first button, as Return does.
        /// </summary>
        public nint RunModal()
        {
            Host.Print("alert: " + string.Join(" | ", new[] { MessageText, InformativeText }.Where(t => !string.IsNullOrEmpty(t))));
            foreach (var view in AccessoryView?.AllSubviews() ?? Enumerable.Empty<NSView>())
            {
                if (view is NSButton box && box.ButtonType == NSButtonType.Switch)
                {
                    Host.Print("alert:   [ ] " + box.Title + " (y/n)");
                    var answer = Host.ReadAnswer();
                    if (answer != null)
                        box.State = answer.Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase) ? NSCellStateValue.On : NSCellStateValue.Off;
                }
                else if (view is NSTextField field)
                {
                    Host.Print("alert:   " + field.PlaceholderString + ":");
                    field.StringValue = Host.ReadAnswer() ?? field.StringValue;
                }
            }
            Host.Print("alert:   " + string.Join("  ", buttons.Select((b, i) => "[" + (i + 1) + "] " + b)));
            while (true)
            {
                var answer = Host.ReadAnswer();
                if (answer == null)
                    return (int)NSAlertButtonReturn.First;
                if (int.TryParse(answer.Trim(), out var number) && number >= 1 && number <= Math.Max(1, buttons.Count))
                    return (int)NSAlertButtonReturn.First - 1 + number;
                Host.Print("alert: answer with a button number");
            }
        }
    }

    public class NSView : NSObject
    {
        readonly List<NSView> subviews = new List<NSView>();

        public NSView() { }
        public NSView(CGRect frame) { Frame = frame; }
        public NSView(IntPtr handle) : base(handle) { }
        public NSView(NSCoder coder) : base(coder) { }

        public CGRect Frame { get; set; }
        public bool Hidden { get; set; }
        public NSView[] Subviews { get { return subviews.ToArray(); } }

        public void AddSubview(NSView view) { subviews.Add(view); }

        internal IEnumerable<NSView> AllSubviews()
        {
            return subviews.SelectMany(v => new[] { v }.Concat(v.AllSubviews()));
        }
    }

    public class NSImage : NSObject
    {
        /// <summary>
        /// The file is not read here, unlike AppKit, where this constructor loads the image at that
        /// path.
        /// </summary>
        public NSImage(string fileName) { }
    }

    public enum NSImageScale { None = 2 }

    public class NSImageView : NSView
    {
        public NSImageView(CGRect frame) : base(frame) { }
        public NSImageScale ImageScaling { get; set; }
        public NSImage Image { get; set; }
    }

    public enum NSCellStateValue { Off = 0, On = 1 }

    public enum NSButtonType { Switch = 3 }

    public class NSButton : NSView
    {
        public NSButton() { }
        public NSButton(CGRect frame) : base(frame) { }
        public string Title { get; set; }
        public NSCellStateValue State { get; set; }
        internal NSButtonType ButtonType { get; private set; }
        public void SetButtonType(NSButtonType type) { ButtonType = type; }
    }

    public class NSTextField : NSView
    {
        public NSTextField() { }
        public NSTextField(CGRect frame) : base(frame) { }
        public string StringValue { get; set; } = "";
        public string PlaceholderString { get; set; }
    }

    public class NSScreen : NSObject
    {
        /// <summary>
        /// A fixed 1440 by 900 frame in this stub; in AppKit it is the real screen's size.
        /// </summary>
        public CGRect Frame { get; } = new CGRect(0, 0, 1440, 900);
    }

    public enum NSWindowLevel { ScreenSaver = 1000 }

    public enum NSAlertButtonReturn : long { First = 1000 }

    public class NSWindow : NSObject
    {
        public NSWindow(IntPtr handle) : base(handle) { }
        public NSWindow(NSCoder coder) : base(coder) { }

        public string Title { get; set; } = "";
        public NSView ContentView { get; set; } = new NSView();
        public NSToolbar Toolbar { get; set; }
        public NSScreen Screen { get; } = new NSScreen();
        public NSWindowLevel Level { get; set; }

        public event EventHandler WillClose;

        /// <summary>
        /// Does nothing here and the frame is not kept; AppKit moves and resizes the window.
        /// </summary>
        public void SetFrame(CGRect frame, bool display) { }

        public void MakeKeyAndOrderFront(NSObject sender)
        {
            Host.Windows.Remove(this);
            Host.Windows.Add(this);
            Host.Print("window: " + GetType().Name + " shown" + (string.IsNullOrEmpty(Title) ? "" : " \"" + Title + "\""));
        }

        public void Close()
        {
            if (!Host.Windows.Remove(this))
                return;
            WillClose?.Invoke(this, EventArgs.Empty);
            Host.Print("window: " + GetType().Name + " closed");
        }
    }

    /// <summary>Loads a nib's objects from the .xib file in the app folder, as AppKit does.</summary>
    static class Nib
    {
        internal static void Load(string nibName, NSObject owner, Action<string, NSObject> connect)
        {
            var document = XDocument.Load(Path.Combine(NSBundle.MainBundle.ResourcePath, nibName + ".xib"));
            var created = new Dictionary<string, NSObject>();
            // Unlike AppKit, only elements with a customClass are built, each through its NSCoder
            // constructor, and placeholders, whose ids start with "-", are skipped.
            foreach (var element in document.Descendants().Where(e => e.Attribute("customClass") != null && !((string)e.Attribute("id")).StartsWith("-")))
            {
                var name = (string)element.Attribute("customClass");
                var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .First(t => t.GetCustomAttributes(typeof(RegisterAttribute), false).Cast<RegisterAttribute>().Any(r => r.Name == name));
                created[(string)element.Attribute("id")] = (NSObject)Activator.CreateInstance(type, new NSCoder());
            }
            var fileOwner = document.Descendants().First(e => (string)e.Attribute("id") == "-2");
            foreach (var outlet in fileOwner.Descendants("outlet"))
                connect((string)outlet.Attribute("property"), created[(string)outlet.Attribute("destination")]);
            foreach (var obj in created.Values)
                obj.AwakeFromNib();
            owner.AwakeFromNib();
        }
    }

    public class NSWindowController : NSObject
    {
        readonly string nibName;
        NSWindow window;

        public NSWindowController(IntPtr handle) : base(handle) { }
        public NSWindowController(NSCoder coder) : base(coder) { }
        public NSWindowController(string windowNibName) { nibName = windowNibName; }

        public bool ShouldCascadeWindows { get; set; }

        /// <summary>The nib is loaded when the window is first asked for.</summary>
        public NSWindow Window
        {
            get
            {
                if (window == null && nibName != null)
                    Nib.Load(nibName, this, (outlet, obj) => { if (outlet == "window") window = (NSWindow)obj; });
                return window;
            }
        }

        public void Close() { window?.Close(); }
    }

    public class NSViewController : NSObject
    {
        readonly string nibName;
        NSView view;

        public NSViewController(IntPtr handle) : base(handle) { }
        public NSViewController(NSCoder coder) : base(coder) { }
        /// <summary>
        /// The bundle is ignored; the nib is always read from the main bundle's resource folder.
        /// </summary>
        public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull) { nibName = nibNameOrNull; }

        public NSView View
        {
            get
            {
                if (view == null && nibName != null)
                    Nib.Load(nibName, this, (outlet, obj) => { if (outlet == "view") view = (NSView)obj; });
                return view;
            }
        }
    }

    public class NSSplitViewDelegate : NSObject
    {
        public virtual bool ShouldHideDivider(NSSplitView splitView, nint dividerIndex) { return false; }
    }

    public class NSSplitView : NSView
    {
        public bool IsVertical { get; set; }
        public NSSplitViewDelegate Delegate { get; set; }

        public void AddArrangedSubview(NSView view) { AddSubview(view); }
        /// <summary>
        /// Does nothing here, as does AdjustSubviews; AppKit moves the divider and lays out the
        /// subviews again.
        /// </summary>
        public void SetPositionOfDivider(NFloat position, nint dividerIndex) { }
        public void AdjustSubviews() { }
        /// <summary>
        /// Always false in this stub; AppKit answers whether the subview is collapsed.
        /// </summary>
        public virtual bool IsSubviewCollapsed(NSView subview) { return false; }
    }

    public class NSToolbarDelegate : NSObject
    {
        public virtual string[] AllowedItemIdentifiers(NSToolbar toolbar) { return new string[0]; }
        public virtual string[] DefaultItemIdentifiers(NSToolbar toolbar) { return new string[0]; }
    }

    public class NSToolbar : NSObject
    {
        public NSToolbar(string identifier) { }

        public NSToolbarDelegate Delegate { get; set; }
        /// <summary>
        /// Always empty unless a subclass overrides it: unlike AppKit, the delegate is never asked,
        /// so the host's click and look see only what such an override returns.
        /// </summary>
        public virtual NSToolbarItem[] Items { get { return new NSToolbarItem[0]; } }
        public virtual NSToolbarItem[] VisibleItems { get { return Items; } }
    }

    public class NSToolbarItem : NSObject
    {
        public NSToolbarItem(string itemIdentifier) { Identifier = itemIdentifier; }

        public string Identifier { get; }
        public string Label { get; set; }
        public string PaletteLabel { get; set; }
        public string ToolTip { get; set; }
        public NSImage Image { get; set; }
        public NSObject Target { get; set; }
        public Selector Action { get; set; }
    }

    /// <summary>Stands for the print panel and the printer: prints the document's URL and title.</summary>
    public class NSPrintOperation : NSObject
    {
        readonly NSView view;

        NSPrintOperation(NSView view) { this.view = view; }

        public static NSPrintOperation FromView(NSView view) { return new NSPrintOperation(view); }

        public bool ShowsPrintPanel { get; set; }

        /// <summary>
        /// The print panel setting is ignored and true is always returned; a view that is not a web
        /// document prints an empty URL and title.
        /// </summary>
        public bool RunOperation()
        {
            var page = (view as WebKit.WebFrameView.Document)?.WebView;
            Host.Print("print: " + page?.MainFrameUrl + " \"" + page?.MainFrameTitle + "\"");
            return true;
        }
    }
}
