/*
 * Drives the settings dialogs through the add-in's settings button and checks what sign-in stores.
 * UserSetButton_Click shows the dialog modally and returns only once it closes. So OnForm arms a
 * timer before the click, and the timer runs the test's actions inside the dialog's message loop
 * once the form is visible. A nested OnForm inside an action arms the advanced dialog before its
 * button is clicked. Exceptions in those actions are collected in failure and rethrown after the
 * click returns. The tests cover a refused password followed by a good sign-in, advanced settings
 * with no shared model, and a dialog closed while a sign-in is still pending.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using BralaRa.Forms;
using DBHelper;
using DBHelper.Model;
using Xunit;

namespace BralaRa.Tests
{
    [Collection("AddIn")]
    public class SignInTests
    {
        private readonly AddInFixture fixture;
        /// <summary>
        /// The first exception raised by a dialog action. It is caught there so it does not escape
        /// the message loop, and the test throws it once the dialog has returned.
        /// </summary>
        private Exception failure;

        public SignInTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>Acts on the modal dialog of type T once it shows; a failure closes it and is rethrown by the test.</summary>
        private void OnForm<T>(Action<T> act) where T : Form
        {
            // A Windows Forms timer ticks on the UI thread, so the action can touch the dialog's
            // controls directly; it polls every 100 ms.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Visible skips forms that exist but have not been shown yet.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                {
                    return;
                }
                // Stopped before the action runs, so a tick during a long action cannot run it a
                // second time.
                timer.Stop();
                try
                {
                    act(form);
                }
                catch (Exception ex)
                {
                    // Keeps only the first failure. Closing the form ends the modal loop, so the
                    // test does not hang on a dialog that is still open.
                    failure = failure ?? ex;
                    form.Close();
                }
            };
            timer.Start();
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches child controls at any depth; indexing [0] throws when no control has that
            // name.
            return (T)form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void SettingsDialogRefusesAWrongPasswordTakesTheServerSignsInAndSavesTheRules()
        {
            UserModel before = ThisAddIn.CurrentUserModel;
            string refusal = null, storedPassWord = null, account = null;
            bool signedInAfterRefusal = true, previousUserKept = false;
            OnForm<EvritraConfigureForm>(form =>
            {
                form.PassWordTB.Text = "wrong";
                form.LoginButton.PerformClick();
                // The login button is enabled again once the attempt is over, and only then is the
                // refusal state read.
                AddInFixture.WaitFor(() => form.LoginButton.Enabled);
                refusal = form.LoginStateLB.Text;
                signedInAfterRefusal = ThisAddIn.IsLogin;
                previousUserKept = ThisAddIn.CurrentUserModel == before;
                // Read while the dialog is still open, to show that the refused password was not
                // stored.
                storedPassWord = SQLiteHelper.Instance.LastUser().PassWord;

                // The correct password is set before the advanced dialog is armed and opened; its
                // OK stores the server and starts the sign-in.
                form.PassWordTB.Text = AddInFixture.PassWord;
                OnForm<EvritraAdvancedSettings>(advanced =>
                {
                    // Entered without the trailing slash. The asserts below show it is stored that
                    // way while HOST ends up with the slash.
                    Find<TextBox>(advanced, "EvritraServerAddressTB").Text = fixture.Drive.Url.TrimEnd('/');
                    Find<Button>(advanced, "OKButton").PerformClick();
                });
                form.AdvancedButton.PerformClick();
                // Waits until sign-in has finished and both account labels are filled before
                // reading them.
                AddInFixture.WaitFor(() => ThisAddIn.IsLogin && form.LoginButton.Enabled && form.AccountLB.Text != "" && form.UserLB.Text != "");
                account = form.UserLB.Text;

                form.FanWeiCB.Checked = true;
                form.MinSizeNUD.Value = 1;
                form.MaxSizeNUD.Value = 20;
                form.FileTypeCB.Checked = true;
                form.FileFilterTB.Text = ".exe,.bat";
                form.OKButton.PerformClick();
            });
            try
            {
                // Blocks until the dialog closes, with the armed actions running inside it.
                fixture.AddIn.UserSetButton_Click(null, null);
                if (failure != null)
                {
                    throw failure;
                }
                Assert.Contains("wrong user name or password", refusal);
                Assert.False(signedInAfterRefusal);
                Assert.True(previousUserKept);
                // The stored password is still the fixture's, so the wrong one never reached the
                // database.
                Assert.Equal(AddInFixture.PassWord, storedPassWord);

                Assert.Equal(fixture.Drive.Url.TrimEnd('/'), SQLiteHelper.Instance.LastAdvancedSetting().ServerAddress);
                Assert.Equal(fixture.Drive.Url, ServerHelper.LDServerApi.HOST);
                Assert.True(ThisAddIn.IsLogin);
                Assert.Contains(AddInFixture.UserName, account);
                UserModel stored = SQLiteHelper.Instance.LastUser();
                // Compared as one array, so a single failure shows every stored field at once.
                Assert.Equal(new object[] { AddInFixture.UserName, AddInFixture.PassWord, true, 1.0, 20.0, ".exe,.bat" },
                    new object[] { stored.UserName, stored.PassWord, stored.FanWei, stored.MinAttchmentSize, stored.MaxAttchmentSize, stored.FileFilter });
            }
            finally
            {
                ThisAddIn.CurrentUserModel = before;
                // Writes the earlier user and settings back to the database, not just to the
                // static fields, so later tests read the original values.
                SQLiteHelper.Instance.Updata(before);
                SQLiteHelper.Instance.UpdataAdvancedSetting(ThisAddIn.CurrentAdvancedSettingsModel);
            }
        }

        /// <summary>A start that stopped before reading the advanced settings: OK there still stores the server and signs in.</summary>
        [Fact]
        public void AdvancedSettingsWithoutASharedModelAreStoredAndSignInOnOk()
        {
            UserModel user = ThisAddIn.CurrentUserModel;
            AdvancedSettingModel before = ThisAddIn.CurrentAdvancedSettingsModel;
            // A null model and IsLogin false mimic a start that stopped before the settings were
            // read.
            ThisAddIn.CurrentAdvancedSettingsModel = null;
            ThisAddIn.IsLogin = false;
            string state = null;
            OnForm<EvritraConfigureForm>(form =>
            {
                OnForm<EvritraAdvancedSettings>(advanced =>
                {
                    Find<TextBox>(advanced, "EvritraServerAddressTB").Text = fixture.Drive.Url.TrimEnd('/');
                    Find<Button>(advanced, "OKButton").PerformClick();
                });
                form.AdvancedButton.PerformClick();
                AddInFixture.WaitFor(() => form.LoginButton.Enabled);
                state = form.LoginStateLB.Text;
                form.Close();
            });
            try
            {
                fixture.AddIn.UserSetButton_Click(null, null);
                if (failure != null)
                {
                    throw failure;
                }
                Assert.Equal(fixture.Drive.Url.TrimEnd('/'), SQLiteHelper.Instance.LastAdvancedSetting().ServerAddress);
                Assert.Equal("Signed in.", state);
            }
            finally
            {
                ThisAddIn.CurrentUserModel = user;
                ThisAddIn.IsLogin = true;
                // Takes the ID of the row written during the test, so the update goes to that row.
                before.ID = SQLiteHelper.Instance.LastAdvancedSetting().ID;
                SQLiteHelper.Instance.UpdataAdvancedSetting(before);
                ThisAddIn.CurrentAdvancedSettingsModel = before;
                ServerHelper.LDServerApi.HOST = fixture.Drive.Url;
            }
        }

        [Fact]
        public void ADialogClosedWhileSigningInLeavesTheReplyToTheNextDialog()
        {
            UserModel before = ThisAddIn.CurrentUserModel;
            // A server that takes the connection and never answers keeps the first sign-in pending.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            string state = null;
            OnForm<EvritraConfigureForm>(form =>
            {
                // Set inside the dialog, so only this sign-in goes to the listener that never
                // answers.
                ServerHelper.LDServerApi.HOST = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
                form.LoginButton.PerformClick();
                // Closed while the first request is still waiting for its reply.
                form.Close();
            });
            try
            {
                fixture.AddIn.UserSetButton_Click(null, null);
                // Back on the working server before the second dialog signs in.
                ServerHelper.LDServerApi.HOST = fixture.Drive.Url;
                OnForm<EvritraConfigureForm>(form =>
                {
                    form.LoginButton.PerformClick();
                    AddInFixture.WaitFor(() => form.LoginButton.Enabled);
                    state = form.LoginStateLB.Text;
                    form.Close();
                });
                fixture.AddIn.UserSetButton_Click(null, null);
                if (failure != null)
                {
                    throw failure;
                }
                // The second dialog reaches "Signed in." even though the first request never got a
                // reply.
                Assert.Equal("Signed in.", state);
            }
            finally
            {
                ServerHelper.LDServerApi.HOST = fixture.Drive.Url;
                silent.Stop();
                ThisAddIn.CurrentUserModel = before;
            }
        }
    }
}
