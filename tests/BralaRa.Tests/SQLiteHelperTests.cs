/*
 * Runs SQLiteHelper against a new database for every test. The constructor points XDG_CONFIG_HOME
 * at a unique temp folder and creates the tables. Dispose restores the variable and deletes the
 * folder. Column opens its own connection to the database file, so the assertions see the rows as
 * written rather than only what the helper returns. The tests cover what an empty database gives,
 * insert-then-update for users, advanced settings, backup and draft box records, and DateTime
 * values read back to the tick. The "ApplicationData" collection keeps these tests from running in
 * parallel with others in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DBHelper;
using DBHelper.Model;
using Mono.Data.Sqlite;
using Xunit;

namespace BralaRa.Tests
{
    /// <summary>
    /// SQLiteHelper through the calls the add-in makes, each test on a new database: under Mono,
    /// ApplicationData follows XDG_CONFIG_HOME, which is pointed at a temp folder.
    /// </summary>
    [Collection("ApplicationData")]
    public class SQLiteHelperTests : IDisposable
    {
        /// <summary>
        /// Keeps the earlier value so Dispose can put it back; if the variable was unset this is
        /// null, and setting null removes it again.
        /// </summary>
        private readonly string oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        /// <summary>
        /// The "N" format is 32 hex digits with no dashes, so every test instance gets a folder
        /// that no other test uses.
        /// </summary>
        private readonly string configHome = Path.Combine(Path.GetTempPath(), "sqlitehelper-" + Guid.NewGuid().ToString("N"));
        private readonly string dbFile;
        /// <summary>
        /// Taken from the static Instance; the tests are kept apart by the redirected config
        /// folder, not by a new helper.
        /// </summary>
        private readonly SQLiteHelper db = SQLiteHelper.Instance;

        public SQLiteHelperTests()
        {
            // Must run before any Create call, because the helper finds its database through
            // ApplicationData, which follows this variable.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            // Column reads this file directly, so it has to be the same path the helper writes to
            // under the redirected folder.
            dbFile = Path.Combine(configHome, "Evritra", "EvritraData", "Evritra.db");
            // The tables as ThisAddIn.SetLogAndSQLPath creates them at every start.
            db.CreateRecordMail();
            db.CreateRecordDraftBox();
            db.CreateDraftBoxMail();
            db.CreateUser();
            db.CreateTip();
            db.CreateAdvancedSetting();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
            // A recursive delete removes the database and the folders created above it in one
            // call.
            Directory.Delete(configHome, true);
        }

        /// <summary>
        /// Returns the first column of every row as a string, in the order the query gives. The
        /// connection is opened and disposed per call, so no handle stays open between the helper's
        /// writes and these reads.
        /// </summary>
        private List<string> Column(string sql)
        {
            List<string> values = new List<string>();
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + dbFile))
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        values.Add(Convert.ToString(reader[0]));
                    }
                }
            }
            return values;
        }

        [Fact]
        public void FreshDatabaseHasTheSixTablesAndGivesWhatStartupNeeds()
        {
            // A second start creates nothing twice.
            db.CreateUser();
            // The query sorts by name, so the six names can be compared as a fixed array; an extra
            // table from the repeated CreateUser would show up here.
            Assert.Equal(new[] { "AdvancedSetting", "DraftBoxMail", "RecordDraftBox", "RecordMail", "Tip", "User" },
                Column("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name"));

            // On an empty database each "last row" query gives null instead of throwing.
            Assert.Null(db.LastUser());
            Assert.Null(db.LastRecordMail());
            Assert.Null(db.LastRecordDraftBox());
            // An unknown tip name still gives a model, with NextNoTip false.
            Assert.False(db.FindTipModel("FirstTipForm").NextNoTip);
            // Startup applies these settings before any is stored, so they come as unstored defaults.
            AdvancedSettingModel settings = db.LastAdvancedSetting();
            // ID 0 means "not stored"; the next test relies on IsExistAdvancedSetting returning
            // false for it.
            Assert.Equal(0, settings.ID);
            Assert.Equal("", settings.ServerAddress);
            Assert.Equal("", settings.CertificationAddress);
        }

        [Fact]
        public void UpdataStoresANewUserAndUpdatesTheStoredOne()
        {
            // The added ticks give a fraction of a second, so the equality below shows that
            // storage keeps full precision, not whole seconds.
            DateTime firstLogin = new DateTime(2024, 3, 1, 9, 30, 15).AddTicks(1234567);
            // The quotes and the semicolon must come back unchanged, which shows the values are
            // stored as data and not spliced into the SQL.
            db.Updata(new UserModel { UserName = "o'brien", PassWord = "pa'ss; DROP TABLE User", LastLoginTime = firstLogin, IsLastLoginStatus = true });

            UserModel user = db.LastUser();
            Assert.Equal("o'brien", user.UserName);
            Assert.Equal("pa'ss; DROP TABLE User", user.PassWord);
            Assert.Equal(firstLogin, user.LastLoginTime);
            // None of these fields were set, so these values are what a newly stored user reads
            // back with.
            Assert.True(user.AttachmentType);
            Assert.Equal(0, user.MinAttchmentSize);
            Assert.Equal(-1, user.MaxAttchmentSize);
            Assert.Equal(1, user.ValidTimeInt);

            user.AutoTransfer = true;
            user.FileType = true;
            user.FileFilter = ".exe,.bat";
            user.FanWei = true;
            user.MinAttchmentSize = 2.5;
            user.MaxAttchmentSize = 100;
            user.SendMailTip = true;
            user.ValidTimeInt = 4;
            user.ShareFile = "/mine";
            user.LastLoginTime = firstLogin.AddDays(1);
            // The user name already exists, so this updates that row; the single name read back
            // just below proves no second row was added.
            db.Updata(user);

            Assert.Equal(new[] { "o'brien" }, Column("SELECT UserName FROM User"));
            UserModel stored = db.LastUser();
            // IsLastLoginStatus was set only on the first store and survives the update.
            Assert.True(stored.AutoTransfer && stored.FileType && stored.FanWei && stored.SendMailTip && stored.IsLastLoginStatus);
            Assert.Equal(".exe,.bat", stored.FileFilter);
            Assert.Equal(2.5, stored.MinAttchmentSize);
            Assert.Equal(100, stored.MaxAttchmentSize);
            Assert.Equal(4, stored.ValidTimeInt);
            Assert.Equal("/mine", stored.ShareFile);

            // LastUser is whoever signed in last, not whoever was stored last.
            db.Updata(new UserModel { UserName = "bob", LastLoginTime = firstLogin });
            Assert.Equal("o'brien", db.LastUser().UserName);
            // Moving the second user's login to firstLogin plus two days makes it the latest, so
            // LastUser switches.
            db.Updata(new UserModel { UserName = "bob", LastLoginTime = firstLogin.AddDays(2) });
            Assert.Equal("bob", db.LastUser().UserName);
        }

        [Fact]
        public void AdvancedSettingsAreInsertedOnceThenUpdated()
        {
            // What the settings dialog does on OK.
            AdvancedSettingModel settings = db.LastAdvancedSetting();
            settings.ServerAddress = "http://127.0.0.1:8080/";
            settings.ProxyMethod = AdvancedSettingModel.ProxyMethodType.ManualProxy;
            settings.ProxyAddress = "proxy.local";
            settings.ProxyPort = "3128";
            settings.ProxyCheckPassword = true;
            settings.UseCompanyUser = true;
            // A model that has just been read has ID 0, so nothing is stored under it yet.
            Assert.False(db.IsExistAdvancedSetting(settings.ID));
            db.InsertAdvancedSetting(settings);
            // InsertAdvancedSetting writes the new row's ID back into the model it was given.
            Assert.True(settings.ID > 0);
            Assert.True(db.IsExistAdvancedSetting(settings.ID));

            AdvancedSettingModel stored = db.LastAdvancedSetting();
            Assert.Equal(settings.ID, stored.ID);
            Assert.Equal(AdvancedSettingModel.ProxyMethodType.ManualProxy, stored.ProxyMethod);
            Assert.Equal("proxy.local", stored.ProxyAddress);
            Assert.True(stored.ProxyCheckPassword && stored.UseCompanyUser);

            stored.ServerAddress = "http://127.0.0.1:9090/";
            stored.ProxyMethod = AdvancedSettingModel.ProxyMethodType.NoUseProxy;
            // The update is made through the model read back, which carries the stored ID; the
            // single row counted below shows it was not inserted again.
            db.UpdataAdvancedSetting(stored);
            Assert.Single(Column("SELECT ID FROM AdvancedSetting"));
            Assert.Equal("http://127.0.0.1:9090/", db.LastAdvancedSetting().ServerAddress);
            Assert.Equal(AdvancedSettingModel.ProxyMethodType.NoUseProxy, db.LastAdvancedSetting().ProxyMethod);
        }

        [Fact]
        public void BackupRecordKeepsTheExactTimeOfTheLastMail()
        {
            RecordMailModel record = new RecordMailModel();
            db.InsertRecordMail(record);
            // A record inserted with nothing set reads back DateTime.MinValue as its last mail
            // time.
            Assert.Equal(DateTime.MinValue, db.LastRecordMail().UploadLastMailTime);

            // ReceivedTime is compared with this value, so it must read back to the tick.
            DateTime received = new DateTime(2024, 5, 6, 7, 8, 9).AddTicks(987654);
            record.UploadLastMailName = "Report";
            record.UploadLastMailTime = received;
            // The same model is updated after the insert, and the row count below shows it changed
            // the one row instead of adding one.
            db.UpdataRecordMail(record);
            RecordMailModel stored = db.LastRecordMail();
            Assert.Equal(received, stored.UploadLastMailTime);
            Assert.Equal("Report", stored.UploadLastMailName);
            Assert.Single(Column("SELECT ID FROM RecordMail"));
        }

        [Fact]
        public void DraftBoxRecordAndMailsFollowQuitAndNextStart()
        {
            // Quit with pending mail: the mails are recorded and the record row is created with ID 1.
            DateTime created = new DateTime(2024, 1, 2, 3, 4, 5).AddTicks(4321);
            // Starts from an empty list, as a quit does before it records the pending mails.
            db.DeleteAllDraftBoxMail();
            db.InsertDraftBoxMail(new DraftBoxMailModel { MailSubject = "Quarterly", MailCreateTime = created });
            // An empty subject is kept as "" and not dropped, as the list comparison below shows.
            db.InsertDraftBoxMail(new DraftBoxMailModel { MailSubject = "", MailCreateTime = created.AddMinutes(1) });
            db.InsertRecordDraftBox(new RecordDraftBoxModel { ID = 1, IsTipDraftBox = true });

            RecordDraftBoxModel record = db.LastRecordDraftBox();
            Assert.Equal(1, record.ID);
            Assert.True(record.IsTipDraftBox);
            List<DraftBoxMailModel> mails = db.AllDraftBoxMail();
            // AllDraftBoxMail returns the mails in the order they were inserted.
            Assert.Equal(new[] { "Quarterly", "" }, mails.ConvertAll(m => m.MailSubject));
            Assert.Equal(created, mails[0].MailCreateTime);
            Assert.Equal(created.AddMinutes(1), mails[1].MailCreateTime);

            // Next start asked once; the next quit without pending mail clears the old list.
            record.IsTipDraftBox = false;
            // Updates the row with ID 1 that was inserted above; the read back shows the flag now
            // false.
            db.UpdataRecordDraftBox(record);
            Assert.False(db.LastRecordDraftBox().IsTipDraftBox);
            db.DeleteAllDraftBoxMail();
            Assert.Empty(db.AllDraftBoxMail());
        }
    }
}
