// Stand-in for the macOS host (Xamarin.Mac's Foundation): the members welmeZo calls, backed by .NET on this machine.
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ObjCRuntime;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string selector) { Selector = selector; }
        public string Selector { get; }
    }

    public class NSObject
    {
        public NSObject() { }
        /// <summary>
        /// The handle and coder are ignored; no native object stands behind these objects.
        /// </summary>
        public NSObject(IntPtr handle) { }
        public NSObject(NSCoder coder) { }

        public virtual void AwakeFromNib() { }
    }

    public class NSCoder : NSObject { }

    public class NSNotification : NSObject { }

    public class NSString : NSObject
    {
        readonly string value;
        public NSString(string value) { this.value = value; }
        public override string ToString() { return value; }
    }

    public class NSDictionary : NSObject
    {
        internal readonly Dictionary<string, NSObject> Entries = new Dictionary<string, NSObject>();

        public NSObject this[string key] { get { return Entries.TryGetValue(key, out var value) ? value : null; } }

        /// <summary>Reads the string values at the top of a property list file; a missing file is empty.</summary>
        internal static NSDictionary FromPlist(string path)
        {
            var dict = new NSDictionary();
            if (!File.Exists(path))
                return dict;
            // Unlike a real property list reader, only <string> values directly under the root
            // dict are kept; other value types are skipped.
            var pairs = XDocument.Load(path).Root.Element("dict").Elements().ToList();
            for (int i = 0; i + 1 < pairs.Count; i += 2)
                if (pairs[i + 1].Name == "string")
                    dict.Entries[pairs[i].Value] = new NSString(pairs[i + 1].Value);
            return dict;
        }

        internal void WritePlist(string path)
        {
            var dict = new XElement("dict");
            foreach (var entry in Entries)
                dict.Add(new XElement("key", entry.Key), new XElement("string", entry.Value.ToString()));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new XDocument(new XElement("plist", new XAttribute("version", "1.0"), dict)).Save(path);
        }
    }

    public class NSBundle : NSObject
    {
        static NSBundle main;
        Dictionary<string, string> strings;

        public static NSBundle MainBundle { get { return main ??= new NSBundle(); } }

        /// <summary>The app folder holds the bundle's resources, as Contents/Resources does on macOS.</summary>
        public string ResourcePath { get { return AppContext.BaseDirectory; } }

        public NSDictionary InfoDictionary { get; } = NSDictionary.FromPlist(Path.Combine(AppContext.BaseDirectory, "Info.plist"));

        /// <summary>Looks the key up in en.lproj/Localizable.strings; a missing key answers itself.</summary>
        public string LocalizedString(string key, string comment)
        {
            if (strings == null)
            {
                var file = Path.Combine(ResourcePath, "en.lproj", "Localizable.strings");
                strings = File.Exists(file)
                    ? Regex.Matches(File.ReadAllText(file), @"""((?:[^""\\]|\\.)*)""\s*=\s*""((?:[^""\\]|\\.)*)""\s*;")
                        .ToDictionary(m => Regex.Unescape(m.Groups[1].Value), m => Regex.Unescape(m.Groups[2].Value))
                    : new Dictionary<string, string>();
            }
            // Only en.lproj is read, whatever the user's language; a key listed twice in the file
            // makes ToDictionary throw.
            return key != null && strings.TryGetValue(key, out var value) ? value : key;
        }
    }

    public class NSUserDefaults : NSObject
    {
        static NSUserDefaults standard;
        readonly string file;
        readonly NSDictionary values;

        NSUserDefaults()
        {
            var id = NSBundle.MainBundle.InfoDictionary["CFBundleIdentifier"]?.ToString() ?? "welmezo";
            file = Path.Combine(NSFileManager.HomeFolder, "Library", "Preferences", id + ".plist");
            values = NSDictionary.FromPlist(file);
        }

        public static NSUserDefaults StandardUserDefaults { get { return standard ??= new NSUserDefaults(); } }

        public string StringForKey(string key)
        {
            lock (values) return values[key]?.ToString();
        }

        public void SetString(string value, string key)
        {
            lock (values)
            {
                values.Entries[key] = new NSString(value);
                // The whole file is rewritten on each call; since only string values were read in,
                // any other values in an existing file are lost here.
                values.WritePlist(file);
            }
        }
    }

    public class NSProcessInfo : NSObject
    {
        public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo();

        public string[] Arguments { get { return Environment.GetCommandLineArgs(); } }
    }

    public enum NSSearchPathDirectory { CachesDirectory = 13 }

    public enum NSSearchPathDomain { User = 1 }

    public class NSFileAttributes
    {
        public short? PosixPermissions { get; set; }
    }

    public class NSError : NSObject
    {
        public NSError(string description) { Description = description; }
        public string Description { get; }
    }

    public class NSErrorException : Exception
    {
        public NSErrorException(NSError error) : base(error.Description) { }
    }

    public class NSFileManager : NSObject
    {
        public static NSFileManager DefaultManager { get; } = new NSFileManager();

        internal static string HomeFolder { get { return Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile); } }

        /// <summary>The user's caches folder is ~/Library/Caches, as on macOS.</summary>
        public NSUrl[] GetUrls(NSSearchPathDirectory directory, NSSearchPathDomain domains)
        {
            // Both arguments are ignored: every request gives the caches folder.
            return new[] { new NSUrl(new Uri(Path.Combine(HomeFolder, "Library", "Caches")).AbsoluteUri) };
        }

        public NSFileAttributes GetAttributes(string path)
        {
            // File.Exists is false for a folder, so a folder also gives null here, where
            // NSFileManager returns its attributes.
            if (!File.Exists(path))
                return null;
            return new NSFileAttributes { PosixPermissions = (short)File.GetUnixFileMode(path) };
        }

        public bool SetAttributes(NSFileAttributes attributes, string path, out NSError error)
        {
            error = null;
            try
            {
                if (attributes.PosixPermissions.HasValue)
                    File.SetUnixFileMode(path, (UnixFileMode)attributes.PosixPermissions.Value);
                return true;
            }
            catch (Exception e)
            {
                error = new NSError(e.Message);
                return false;
            }
        }
    }

    public class NSUrl : NSObject
    {
        readonly string url;

        public NSUrl(string urlString) { url = urlString; }

        /// <summary>The URL string read relative to a base URL, as URLWithString:relativeToURL: does.</summary>
        public NSUrl(string urlString, string relativeToUrl)
        {
            url = Uri.TryCreate(urlString, UriKind.Absolute, out var absolute) ? absolute.AbsoluteUri
                : Uri.TryCreate(relativeToUrl, UriKind.Absolute, out var baseUri) ? new Uri(baseUri, urlString).AbsoluteUri : urlString;
        }

        /// <summary>
        /// Returns the same object; the two-argument constructor has already resolved the string
        /// against its base.
        /// </summary>
        public NSUrl AbsoluteUrl { get { return this; } }

        public string AbsoluteString { get { return url; } }

        /// <summary>The path of the URL; a relative URL string is a path already.</summary>
        public string Path
        {
            get { return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? Uri.UnescapeDataString(uri.AbsolutePath) : url; }
        }

    }

    public class NSUrlRequest : NSObject
    {
        public NSUrlRequest(NSUrl url) { Url = url; }
        public NSUrl Url { get; }
    }

    public class NSHttpCookie : NSObject
    {
        internal NSHttpCookie(Cookie cookie) { Cookie = cookie; }
        internal Cookie Cookie { get; }
        public string Name { get { return Cookie.Name; } }
    }

    /// <summary>The cookies that the web views send and keep.</summary>
    public class NSHttpCookieStorage : NSObject
    {
        public static NSHttpCookieStorage SharedStorage { get; } = new NSHttpCookieStorage();

        internal CookieContainer Container { get; } = new CookieContainer();

        public NSHttpCookie[] CookiesForUrl(NSUrl url)
        {
            return Container.GetCookies(new Uri(url.AbsoluteString)).Select(c => new NSHttpCookie(c)).ToArray();
        }

        public void DeleteCookie(NSHttpCookie cookie)
        {
            cookie.Cookie.Expired = true;
        }
    }

    public class NSTask : NSObject
    {
        public string LaunchPath { get; set; }
        public string[] Arguments { get; set; }

        public void Launch()
        {
            var info = new ProcessStartInfo(LaunchPath) { UseShellExecute = false };
            foreach (var argument in Arguments ?? new string[0])
                info.ArgumentList.Add(argument);
            Process.Start(info);
        }
    }

    public enum AEEventClass : uint { Internet = 0x4755524c }

    public enum AEEventID : uint { GetUrl = 0x4755524c }

    public class NSAppleEventDescriptor : NSObject
    {
        readonly Dictionary<uint, NSAppleEventDescriptor> parameters = new Dictionary<uint, NSAppleEventDescriptor>();

        internal NSAppleEventDescriptor(string value) { StringValue = value; }

        public string StringValue { get; }

        public NSAppleEventDescriptor ParamDescriptorForKeyword(uint keyword)
        {
            return parameters.TryGetValue(keyword, out var value) ? value : null;
        }

        /// <summary>A GetURL event: the URL is its direct object, '----'.</summary>
        internal static NSAppleEventDescriptor GetUrlEvent(string url)
        {
            var e = new NSAppleEventDescriptor(null);
            e.parameters[0x2d2d2d2d] = new NSAppleEventDescriptor(url);
            return e;
        }
    }

    public class NSAppleEventManager : NSObject
    {
        public static NSAppleEventManager SharedAppleEventManager { get; } = new NSAppleEventManager();

        internal NSObject Handler { get; private set; }
        internal Selector HandlerSelector { get; private set; }

        public void SetEventHandler(NSObject handler, Selector handleEventSelector, AEEventClass eventClass, AEEventID eventID)
        {
            // The event class and ID are ignored, so one handler takes every event and a later
            // call replaces it.
            Handler = handler;
            HandlerSelector = handleEventSelector;
        }
    }
}
