/*
 * Checks what the fixture's add-in start leaves behind and how new compose windows are handled.
 * The first test reads the sign-in state, the stored user, the server host and the detected
 * Outlook version. The second shows that a newly opened mail gets the share block in its body
 * while a saved draft does not.
 */
using DBHelper;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace BralaRa.Tests
{
    [Collection("AddIn")]
    public class StartupTests
    {
        private readonly AddInFixture fixture;

        public StartupTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void StartSignsInTheStoredUserAndEnablesTheRibbons()
        {
            Assert.True(ThisAddIn.IsLogin);
            Assert.Equal(AddInFixture.UserName, SQLiteHelper.Instance.LastUser().UserName);
            Assert.Equal(fixture.Drive.Url, ServerHelper.LDServerApi.HOST);
            Assert.Equal(MelbeNex.OutlookVersion.Outlook2016, ThisAddIn.CurrentOfficeVersion);
        }

        [Fact]
        public void NewComposeWindowGetsTheShareBlockButADraftDoesNot()
        {
            MailItem mail = (MailItem)fixture.Outlook.CreateItem(OlItemType.olMailItem);
            // Display(false) opens the window without blocking, so the body can be read at once.
            mail.Display(false);
            Assert.Contains("EvritraDiv", mail.HTMLBody);
            mail.GetInspector.Close(OlInspectorClose.olDiscard);

            MailItem draft = (MailItem)fixture.Outlook.CreateItem(OlItemType.olMailItem);
            // Saving first makes the mail a draft, so displaying it is not treated as a new
            // compose.
            draft.Save();
            draft.Display(false);
            Assert.DoesNotContain("EvritraDiv", draft.HTMLBody);
            // Closed with olDiscard so the window leaves nothing behind for later tests.
            draft.GetInspector.Close(OlInspectorClose.olDiscard);
        }
    }
}
