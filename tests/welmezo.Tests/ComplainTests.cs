/*
 * Checks the complaint about a shown datasheet in two ways. First it builds the XML document
 * directly from a PRD. Then it goes through the toolbar dialog against the vendor server. Complain
 * opens the datasheet link, clicks the complain button and answers the dialog line by line. The
 * tests then read the posted body from the file the vendor output names, or check that nothing was
 * posted.
 */
using System.Text;
using System.Xml.Linq;
using com.biz.brarivan.cloud.beans;
using com.biz.brarivan.cloud.transactions;
using macapp;
using Xunit;

namespace welmezo.Tests
{
    public class ComplainTests
    {
        /// <summary>
        /// The u value, anna, must come back as the complaint's creator.
        /// </summary>
        const string Link = "welmezo://plugin/browse/?href=PrinsPrintServlet%2Fprins_datasheet_all.jsp%3Fprd_id%3D4711&codebase=https%3A%2F%2Fsrv1.eta.example%2Fcodebase%2Fprinsinfo%2F&u=anna&p=x";

        [Fact]
        public void ComplaintDocumentCarriesUserProductComplaintsAndCheckedAllergens()
        {
            var prd = new PRD("4711");
            prd.ComplainedAboutAttribute(2, true);
            // Attribute 4 is set and then cleared, so only attribute 2 must reach the document.
            prd.ComplainedAboutAttribute(4, true);
            prd.ComplainedAboutAttribute(4, false);
            // Padded on both sides, so the expected remark shows that it is trimmed.
            prd.ComplainRemark = "  Zuckergehalt fehlt ";
            // Of the two allergens only 1001, whose fourth argument is "0" rather than empty, is
            // expected in the document.
            prd.PrdxComplainedAllergens = new PRD("4711")
            {
                Allergens = new List<PRD.PRDAttribute> { new PRD.Allergen("1001", "Gl", "Gluten", "0", null, null, false), new PRD.Allergen("1002", "Ei", "Eier", "", null, null, false) }
            };

            var xml = new PRDXComplainXMLDocument(new BrowseOnDesktopController(null, "anna", "x", null)).createXMLMessage(prd);

            // The declaration must name ISO-8859-1, the charset the POST below is sent with.
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"iso-8859-1\"", xml);
            var message = XDocument.Parse(xml).Root.Element("messages").Element("message");
            Assert.Equal("anna", (string)message.Element("creator").Attribute("usr"));
            var article = message.Descendants("prd").Single();
            Assert.Equal("4711", (string)article.Attribute("id"));
            var complains = article.Element("complains");
            Assert.Equal("Zuckergehalt fehlt", (string)complains.Element("remark"));
            Assert.Equal("2:Allergens are wrong or missing", string.Join(",", complains.Descendants("attribute").Select(a => a.Attribute("id").Value + ":" + a.Attribute("name").Value)));
            Assert.Equal("1001:Gl", string.Join(",", complains.Descendants("allergen").Select(a => a.Attribute("id").Value + ":" + a.Attribute("name").Value)));
        }

        /// <summary>
        /// Sends the answers in order once the dialog is up; the caller owns the returned Run and
        /// must dispose it.
        /// </summary>
        static Run Complain(params string[] answers)
        {
            var run = new Run(null, null, Link);
            run.WaitFor("webview: loaded ");
            run.Send("click complaintoolbaritem");
            run.WaitFor("alert: Complain about this datasheet");
            foreach (var answer in answers)
                run.Send(answer);
            return run;
        }

        [Fact]
        public void ComplainActionPostsTheComplaintToTheFoodAppServer()
        {
            // Yes to the first two attribute questions, no to the next two, a remark, then button
            // 1 to send; the body must then list attributes 1 and 2.
            using var run = Complain("y", "y", "n", "n", "Zuckergehalt für 100 g fehlt", "1");
            var post = run.WaitFor("vendor: POST https://srv4.shop.example/ (text/xml; charset=ISO-8859-1, kept in ");
            run.Send("quit");
            run.Finish();

            // Takes the path after "kept in " (8 characters) and drops the closing parenthesis:
            // "... kept in /tmp/b.xml)" gives /tmp/b.xml.
            var body = File.ReadAllBytes(post.Substring(post.IndexOf("kept in ") + 8).TrimEnd(')'));
            // Read as ISO-8859-1: a remark sent in another encoding would not read back as written.
            var message = XDocument.Parse(Encoding.Latin1.GetString(body)).Root.Element("messages").Element("message");
            Assert.Equal("anna", (string)message.Element("creator").Attribute("usr"));
            Assert.Equal("4711", (string)message.Descendants("prd").Single().Attribute("id"));
            Assert.Equal("Zuckergehalt für 100 g fehlt", (string)message.Descendants("remark").Single());
            Assert.Equal("1,2", string.Join(",", message.Descendants("attribute").Select(a => a.Attribute("id").Value)));
        }

        [Fact]
        public void CancelSendsNothingAndAFailedSendShowsAnAlert()
        {
            // Button 2 closes the dialog without sending.
            using var run = Complain("y", "n", "n", "n", "", "2");
            // Since input lines are read in order, the look output shows that the earlier answers
            // were taken before the vendor is stopped.
            run.Send("look");
            run.WaitFor("look: window");
            run.StopVendor();
            run.Send("click complaintoolbaritem");
            // Count 2 because the first dialog's alert line is still in the output.
            run.WaitFor("alert: Complain about this datasheet", 2);
            foreach (var answer in new[] { "y", "n", "n", "n", "", "1" })
                run.Send(answer);
            run.WaitFor("alert:   [1] OK");
            run.Send("1");
            run.Send("quit");
            var output = run.Finish();

            // Neither the cancelled nor the failed complaint reaches the vendor.
            Assert.DoesNotContain("vendor: POST", output);
            Assert.Contains("alert: Connection refused", output);
        }
    }
}
