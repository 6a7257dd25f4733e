// Stand-in for the macOS host (Xamarin.Mac's WebKit): a web view that fetches its page over http(s), through the
// proxy the environment names, and keeps the cookies in NSHttpCookieStorage.SharedStorage. Nothing is rendered.
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using AppKit;
using Foundation;

namespace WebKit
{
    public class WebFrameEventArgs : EventArgs { }

    public class WebFrameView : NSObject
    {
        /// <summary>The view of the loaded document, as printing sees it.</summary>
        internal class Document : NSView
        {
            internal Document(WebView webView) { WebView = webView; }
            internal WebView WebView { get; }
        }

        internal WebFrameView(WebView webView) { DocumentView = new Document(webView); }

        public NSView DocumentView { get; }
    }

    public class WebFrame : NSObject
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = NSHttpCookieStorage.SharedStorage.Container });
        readonly WebView webView;
        int loads;

        internal WebFrame(WebView webView)
        {
            this.webView = webView;
            FrameView = new WebFrameView(webView);
        }

        public WebFrameView FrameView { get; }

        /// <summary>Fetches the page in the background; the newest load finishes on the UI loop.</summary>
        public void LoadRequest(NSUrlRequest request)
        {
            var ui = SynchronizationContext.Current;
            var url = request.Url.AbsoluteString;
            var load = ++loads;
            Task.Run(async () => {
                string finalUrl = url, title = "";
                if (url != "about:blank")
                {
                    try
                    {
                        using var response = await client.GetAsync(url);
                        finalUrl = response.RequestMessage.RequestUri.AbsoluteUri;
                        var match = Regex.Match(await response.Content.ReadAsStringAsync(), @"<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                        title = match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value.Trim()) : "";
                    }
                    catch (Exception e)
                    {
                        // A failed fetch is only printed; unlike WebKit, no failure event is
                        // raised and the view keeps its old page.
                        Host.Print("webview: failed " + url + ": " + e.Message);
                        return;
                    }
                }
                ui.Post(_ => {
                    // A newer LoadRequest makes this result stale: its fetch still ran, but it is
                    // dropped here, so only the newest load raises FinishedLoad.
                    if (load != loads)
                        return;
                    webView.MainFrameUrl = finalUrl;
                    webView.MainFrameTitle = title;
                    Host.Print("webview: loaded " + finalUrl + " \"" + title + "\"");
                    webView.RaiseFinishedLoad();
                }, null);
            });
        }
    }

    public class WebView : NSView
    {
        public WebView() { MainFrame = new WebFrame(this); }

        public WebFrame MainFrame { get; }
        public string MainFrameUrl { get; internal set; }
        public string MainFrameTitle { get; internal set; }

        public event EventHandler<WebFrameEventArgs> FinishedLoad;

        internal void RaiseFinishedLoad() { FinishedLoad?.Invoke(this, new WebFrameEventArgs()); }
    }
}
