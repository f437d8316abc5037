/*
 * Checks the CommonConfigure HTML helpers. These build a block of share links inside a mail's HTML
 * body and extend it, list the content IDs of inline images, and turn a validity choice into an
 * expiry time. The link tests build a body and then feed it back in the way the compose window
 * would. They check where the marks, the header and footer images and the file names sit by
 * comparing IndexOf positions. One test runs the whole path on a mail item: it inserts a
 * ShareMark, looks it up, adds a row, and removes the mark at the end.
 */
using System;
using System.Collections.Generic;
using BralaRa;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace BralaRa.Tests
{
    public class CommonConfigureTests
    {
        // A compose body as Outlook's editor keeps it, with the placeholder div mailitem_Open inserts.
        private const string ComposeBody = "<html><body lang=EN-US><div class=WordSection1><p class=MsoNormal>Hello Bob</p>"
            + "<div id='EvritraDiv'><span lang=EN-US><o:p>&nbsp;</o:p></span></div></div></body></html>";

        /// <summary>
        /// Wraps a name in one table row, the unit the link block grows by. The tests then find the
        /// name's position in the body to check order.
        /// </summary>
        private static string Row(string name)
        {
            return "<tr><td>" + name + "</td></tr>";
        }

        /// <summary>
        /// Counts occurrences by splitting: N matches give N+1 pieces. For example, "a-b-c" split
        /// on "-" gives 3 pieces and a count of 2.
        /// </summary>
        private static int Count(string text, string part)
        {
            return text.Split(new[] { part }, StringSplitOptions.None).Length - 1;
        }

        [Fact]
        public void FirstLinkCreatesTheShareBlockInsideTheBody()
        {
            ShareMark mark = ShareMark.Instance.CreateShareMark();
            // The input has no placeholder div, so this checks that the block is built from a
            // plain body.
            string body = CommonConfigure.ShareLinkAddToHTMLBody("<html><body><div class=WordSection1><p>Hello Bob</p></div></body></html>",
                mark, Row("report.pdf"), "", true);

            // The block opens the message, above the text, between its header and footer images.
            Assert.Equal(1, Count(body, mark.ShareMarkTwo));
            Assert.Equal(1, Count(body, mark.ShareMarkOne));
            // The Two mark comes before the One mark in the body.
            Assert.True(body.IndexOf(mark.ShareMarkTwo) < body.IndexOf(mark.ShareMarkOne));
            Assert.True(body.IndexOf(CommonConfigure.TopPic) < body.IndexOf("report.pdf"));
            Assert.True(body.IndexOf("report.pdf") < body.IndexOf(CommonConfigure.BottomPic));
            Assert.True(body.IndexOf(CommonConfigure.BottomPic) < body.IndexOf("Hello Bob"));
            // The block goes inside the body, so the closing tags stay last.
            Assert.EndsWith("</body></html>", body);
        }

        [Fact]
        public void LaterLinksJoinTheExistingBlockNewestFirst()
        {
            ShareMark mark = ShareMark.Instance.CreateShareMark();
            // ComposeBody carries the placeholder div with its id quoted, and the first call must
            // take its place.
            string body = CommonConfigure.ShareLinkAddToHTMLBody(ComposeBody, mark, Row("first.doc"), "", true);
            // Outlook's editor drops the quotes around attribute values it saves again.
            body = body.Replace(mark.ShareMarkTwo, mark.ShareMarkTwo2).Replace(mark.ShareMarkOne, mark.ShareMarkOne2);
            // The second call sees only the unquoted forms of the marks, and must still find the
            // existing block rather than open a new one.
            body = CommonConfigure.ShareLinkAddToHTMLBody(body, mark, Row("second.xls"), "", true);

            // The quoted placeholder is gone, and only one EvritraDiv, one EvritraShare and one
            // header image remain, so the second row joined the first block.
            Assert.DoesNotContain("id='EvritraDiv'>", body);
            Assert.Equal(1, Count(body, "EvritraDiv"));
            Assert.Equal(1, Count(body, "EvritraShare"));
            Assert.Equal(1, Count(body, CommonConfigure.TopPic));
            // Newest first: the second row sits above the first, and both sit above the footer.
            Assert.True(body.IndexOf("second.xls") < body.IndexOf("first.doc"));
            Assert.True(body.IndexOf("first.doc") < body.IndexOf(CommonConfigure.BottomPic));
            Assert.DoesNotContain("<!doctype", body);
        }

        [Fact]
        public void SentMailKeepsOneBlockWithEmbeddedHeaderAndFooter()
        {
            MailItem mail = (MailItem)new OutlookApplication(null).CreateItem(OlItemType.olMailItem);
            mail.HTMLBody = ComposeBody;
            foreach (string name in new[] { "a.pdf", "b.pdf" })
            {
                // Each upload makes a fresh mark, as the add-in does; the mail keeps its first one.
                ShareMark.Instance.InsertMailItemShareMark(mail, ShareMark.Instance.CreateShareMark());
                ShareMark mark = ShareMark.Instance.FindShareMarkByMailItem(mail);
                // Passing the mail item as well lets the call add its images to the mail itself,
                // as the Attachments count below shows.
                mail.HTMLBody = CommonConfigure.ShareLinkAddToHTMLBody(mail.HTMLBody, mark, Row(name), "", false, 0, mail);
            }
            // Once the mark is removed, the lookup returns null, which is checked last.
            ShareMark.Instance.RemoveShareMarkByMailItem(mail);

            Assert.Equal(1, Count(mail.HTMLBody, "EvritraShare"));
            Assert.True(mail.HTMLBody.IndexOf("b.pdf") < mail.HTMLBody.IndexOf("a.pdf"));
            // Two rounds still give two attachments, the header and footer images, whose content
            // IDs are listed next.
            Assert.Equal(2, mail.Attachments.Count);
            Assert.Equal(new List<string> { "title.jpg", "bottom.jpg" }, CommonConfigure.GetInternalFileNames(mail.HTMLBody));
            Assert.Null(ShareMark.Instance.FindShareMarkByMailItem(mail));
        }

        [Fact]
        public void InternalFileNamesAreTheContentIdsOfInlineImages()
        {
            string body = "<p><IMG SRC='cid:Logo.PNG@01D2'></p><img src='file://c:/x/left.jpg'><img width=5 src=\"cid:chart.gif@a@b\">";
            Assert.Equal(new List<string> { "logo.png", "chart.gif" }, CommonConfigure.GetInternalFileNames(body));
            // A body with no image gives an empty list.
            Assert.Empty(CommonConfigure.GetInternalFileNames("<p>no pictures</p>"));
            // A tag cut off before its '>' ends the scan; what was found before it is kept.
            Assert.Equal(new List<string> { "a.png" }, CommonConfigure.GetInternalFileNames("<img src='cid:a.png@1'><img src='cid:b.png@2'"));
        }

        /// <summary>
        /// Choices 0 to 4 give one day, seven days, fourteen days, one month and two months from
        /// now. A minute is allowed either way because both sides read the clock.
        /// </summary>
        [Theory]
        [InlineData(0, 1, 0)]
        [InlineData(1, 7, 0)]
        [InlineData(2, 14, 0)]
        [InlineData(3, 0, 1)]
        [InlineData(4, 0, 2)]
        public void ValidityChoiceGivesItsExpiry(int choice, int days, int months)
        {
            DateTime expected = DateTime.Now.AddDays(days).AddMonths(months);
            Assert.InRange(CommonConfigure.ToValidDateTime(choice), expected.AddMinutes(-1), expected.AddMinutes(1));
        }

        [Fact]
        public void UnknownValidityChoiceNeverExpires()
        {
            // Any choice outside 0 to 4, above or below, means no expiry.
            Assert.Equal(DateTime.MaxValue, CommonConfigure.ToValidDateTime(5));
            Assert.Equal(DateTime.MaxValue, CommonConfigure.ToValidDateTime(-1));
        }
    }
}
