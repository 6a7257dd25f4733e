/*
 * Drives the program end to end through Run with plugin-browse links. It checks, from the printed
 * output, the datasheet window, the saved preferences, requests to the vendor server, toolbar
 * states, and the status pages shown before a launch. Link builds the URL-encoded link that each
 * test starts with or sends later with "open". Look makes the host print the front window. Output
 * is read only after waiting for the line that proves a step happened, because the program runs in
 * its own process.
 */
using Xunit;

namespace welmezo.Tests
{
    public class BrowserTests
    {
        /// <summary>
        /// Base the datasheet pages load from; adding the product id as a folder gives the loaded
        /// page, e.g. Sheet + "4711/prins_datasheet_all.jsp?prd_id=4711".
        /// </summary>
        const string Sheet = "https://srv1.eta.example/codebase/prinsinfo/PrinsPrintServlet/";
        /// <summary>
        /// Host and folder of the status files, in Run.Www's host/path layout.
        /// </summary>
        const string StatusFiles = "status.vendor.example/_clients/launcher/";

        static string Link(string prdId, string user)
        {
            // Percent-encodes the page and the codebase into one link: with prdId "4711" the href
            // decodes to PrinsPrintServlet/prins_datasheet_all.jsp?prd_id=4711, and a null prdId
            // drops the whole query part.
            return "welmezo://plugin/browse/?href=PrinsPrintServlet%2Fprins_datasheet_all.jsp" + (prdId != null ? "%3Fprd_id%3D" + prdId : "")
                + "&codebase=https%3A%2F%2Fsrv1.eta.example%2Fcodebase%2Fprinsinfo%2F&u=" + user + "&p=x";
        }

        /// <summary>What the host's look prints now: the front window's title, toolbar items and web views.</summary>
        static string Look(Run run)
        {
            // Counts the "webview 2" lines already printed, so the wait below finds the one this
            // look adds; this relies on every look printing a second web view line, else WaitFor
            // fails after 30 seconds.
            var n = run.Output.Split('\n').Count(l => l.StartsWith("look:   webview 2 "));
            run.Send("look");
            run.WaitFor("look:   webview 2 ", n + 1);
            var output = run.Output;
            // Cuts from the last window line, so output from earlier looks is not compared.
            return output.Substring(output.LastIndexOf("look: window"));
        }

        [Fact]
        public void PluginLinkOpensDatasheetAndNextLinkStartsNewSession()
        {
            using var run = new Run(null, null, Link("4711", "anna"));
            run.WaitFor("webview: loaded " + Sheet + "4711/prins_datasheet_all.jsp?prd_id=4711 \"Datasheet 4711 - Vollkorn-Toastbrot 500 g\"");
            Assert.Contains("look: window \"Datasheet 4711 - Vollkorn-Toastbrot 500 g\"", Look(run));
            // The u value of the link must be stored in the preferences plist under this run's own
            // home.
            Assert.Contains("<string>anna</string>", File.ReadAllText(Path.Combine(run.Home, "Library", "Preferences", "com.biz.brarivan.welmezo.plist")));

            run.Send("open " + Link("4712", "anna"));
            // Kept for the later check that this request carried no session id.
            var request = run.WaitFor("vendor: GET " + Sheet + "4712/");
            run.WaitFor("webview: loaded " + Sheet + "4712/");
            run.Send("close");
            run.Send("quit");
            var output = run.Finish();

            // WaitFor still searches the output after Finish; the first request for 4711 must
            // report that a new session began.
            Assert.Contains("(new session JSESSIONID=", run.WaitFor("vendor: GET " + Sheet + "4711/"));
            // The second link's request must not carry the first page's JSESSIONID, so it starts
            // its own session.
            Assert.DoesNotContain("[JSESSIONID", request);
            Assert.Contains("window: BrowseOnDesktop closed", output);
        }

        [Fact]
        public void DatasheetToolbarComparesSwapsAndPrints()
        {
            using var run = new Run(null, null, Link("4711", "anna"));
            run.WaitFor("webview: loaded " + Sheet + "4711/");
            var look = Look(run);
            // With one datasheet shown, print, complain and compare are on and swap is off.
            Assert.Contains("printtoolbaritem enabled\nlook:   complaintoolbaritem enabled\nlook:   comparetoolbaritem enabled\nlook:   swaptoolbaritem disabled", look);

            run.Send("click comparetoolbaritem");
            // Compare mode turns complain off.
            Assert.Contains("complaintoolbaritem disabled", Look(run));
            run.Send("open " + Link("4712", "anna"));
            run.WaitFor("webview: loaded " + Sheet + "4712/");
            look = Look(run);
            // In compare mode the next link loads into the second web view while the first keeps
            // 4711, which enables swap.
            Assert.Contains("swaptoolbaritem enabled\nlook:   webview 1 shown " + Sheet + "4711/prins_datasheet_all.jsp?prd_id=4711\nlook:   webview 2 shown " + Sheet + "4712/", look);

            run.Send("click swaptoolbaritem");
            // Swap reloads 4711, so the wait is for its second loaded line, the first one still
            // being in the output.
            run.WaitFor("webview: loaded " + Sheet + "4711/", 2);
            Assert.Contains("webview 1 shown " + Sheet + "4712/prins_datasheet_all.jsp?prd_id=4712\nlook:   webview 2 shown " + Sheet + "4711/", Look(run));
            run.Send("click printtoolbaritem");
            // Print takes the page now in the first web view (4712 after the swap) together with
            // its title.
            Assert.Equal("print: " + Sheet + "4712/prins_datasheet_all.jsp?prd_id=4712 \"Datasheet 4712 - Dinkel-Toastbrot 500 g\"", run.WaitFor("print: "));
        }

        [Theory]
        [InlineData(null, "anna", "printtoolbaritem enabled\nlook:   complaintoolbaritem disabled\nlook:   comparetoolbaritem disabled")]
        [InlineData("4711", "usr", "printtoolbaritem enabled\nlook:   complaintoolbaritem disabled\nlook:   comparetoolbaritem enabled")]
        public void ToolbarFollowsProductIdAndUser(string prdId, string user, string expected)
        {
            // Without prd_id compare stays off; user "usr" gets complain off even with a product
            // id.
            using var run = new Run(null, null, Link(prdId, user));
            run.WaitFor("webview: loaded ");

            Assert.Contains(expected, Look(run));
        }

        [Fact]
        public void StatusPageShowsOnceAndDisasterPageStopsTheLaunch()
        {
            // The macOS status file holds only the address of the page to show.
            var status = Run.Www((StatusFiles + "status_macosx.txt", "https://status.vendor.example/pages/status.html"));
            using (var first = new Run(null, status, "welmezo://sellyorder/"))
            {
                first.WaitFor("webview: loaded https://status.vendor.example/pages/status.html \"welmeZo status: maintenance tonight\"");
                first.WaitFor("java: ");
                first.Send("quit");
                first.Finish();
                // Same home as the first run: the status page must not show again, and the launch
                // reaches java with no input, as Finish sends no quit.
                using var again = new Run(first.Home, status, "welmezo://sellyorder/");
                var output = again.Finish();
                Assert.Contains("java: ", output);
                Assert.DoesNotContain("status.html", output);
            }

            // A disaster file stops the launch at its page: no java, and the normal status file is
            // not fetched.
            using var down = new Run(null, Run.Www((StatusFiles + "desaster_macosx.txt", "https://status.vendor.example/pages/desaster.html")), "welmezo://sellyorder/");
            down.WaitFor("webview: loaded https://status.vendor.example/pages/desaster.html");
            down.Send("quit");
            var stopped = down.Finish();
            Assert.DoesNotContain("status_macosx.txt", stopped);
            Assert.DoesNotContain("java: ", stopped);
        }
    }
}
