using System;
using System.IO;
using System.Xml;
using ServerHelper.Def;
using ServerHelper.Enum;
using Xunit;

namespace BralaRa.Tests
{
    [Collection("AddIn")]
    public class UpdateCheckTests
    {
        private readonly AddInFixture fixture;

        public UpdateCheckTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// The start put the shipped VersionUrl.xml into the data folder and found the server's version equal to the
        /// add-in's (no form). With a newer version on the server, signing in again as the start does (its private login
        /// callback) shows UpdataTipForm with that number and marks the explorer ribbon.
        /// </summary>
        [Fact]
        public void ANewerServerVersionShowsTheUpdateFormAfterSignIn()
        {
            XmlDocument versionUrl = new XmlDocument();
            versionUrl.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evritra", "EvritraData", "VersionUrl.xml"));
            Assert.Equal(fixture.Drive.Url, versionUrl.DocumentElement.ChildNodes[0].InnerText);
            Assert.False(ThisAddIn.updataTipForm.Visible);

            fixture.Drive.Version = "9.9.9.9";
            try
            {
                EventHandler<AsyncEventWithDataArgs<ErrorCode>> loginCallback = (EventHandler<AsyncEventWithDataArgs<ErrorCode>>)Delegate.CreateDelegate(
                    typeof(EventHandler<AsyncEventWithDataArgs<ErrorCode>>), fixture.AddIn, "ServerApi_BeginGetLoginCompleteEvent");
                fixture.AddIn.ServerApi.BeginGetLoginCompleteEvent += loginCallback;
                fixture.AddIn.ServerApi.SendLogin(AddInFixture.UserName, AddInFixture.PassWord, PageCode.MainPage, "");

                AddInFixture.WaitFor(() => ThisAddIn.updataTipForm.Visible);
                Assert.EndsWith("9.9.9.9", ThisAddIn.updataTipForm.Controls["VersionLB"].Text);
                Assert.Equal("Settings (new version)", Globals.Ribbons.EvritraExplorerRibbon.UserSetButton.Label);
            }
            finally
            {
                fixture.Drive.Version = "1.0.0.0";
                Globals.Ribbons.EvritraExplorerRibbon.TipUpdataEvritra(false);
                ThisAddIn.updataTipForm.Visible = false;
            }
        }
    }
}
