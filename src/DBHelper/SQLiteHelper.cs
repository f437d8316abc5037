/*
 * Keeps the add-in's settings, sign-in users, tips, mail backup records and draft-box records in
 * one SQLite file. The per-table methods build SQL text and pass it with name/value pairs to
 * Execute, Insert or Query, and all three go through Run, which takes the shared lock, opens a
 * fresh connection, binds the pairs through ToDb and runs one delegate. Row readers turn the
 * stored columns back into model values with Text, Flag and Time. Each Create* method must run
 * before any read or write of its table, since a table exists only once its CREATE TABLE IF NOT
 * EXISTS has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DBHelper.Model;
using Mono.Data.Sqlite;

namespace DBHelper
{
    /// <summary>
    /// The add-in's SQLite store, &lt;ApplicationData&gt;\Evritra\EvritraData\Evritra.db (the folder
    /// is created when missing and looked up at every call). Each call opens its own connection and
    /// calls from several threads take turns. Values always go in as parameters; times are stored
    /// as ticks, so they read back equal to what was written.
    /// </summary>
    public class SQLiteHelper
    {
        #region 字段
        /// <summary>
        /// Created once, when the type is first used; the private constructor makes Instance the
        /// only way in, so every caller shares the same lockobj.
        /// </summary>
        private static readonly SQLiteHelper instance = new SQLiteHelper();
        /// <summary>
        /// Held for the whole of each Run call, so two statements from this process never run
        /// against the file at the same time.
        /// </summary>
        private readonly object lockobj = new object();
        #endregion

        #region 属性
        public static SQLiteHelper Instance
        {
            get { return instance; }
        }
        #endregion

        #region 构造函数
        private SQLiteHelper()
        {
        }
        #endregion

        #region 建表
        public void CreateRecordMail()
        {
            // ID INTEGER PRIMARY KEY makes ID the rowid alias, which is what lets Key's NULL
            // produce a fresh ID and last_insert_rowid report it.
            Execute("CREATE TABLE IF NOT EXISTS RecordMail (ID INTEGER PRIMARY KEY, UploadLastMailName TEXT, UploadLastMailTime INTEGER)");
        }

        public void CreateRecordDraftBox()
        {
            Execute("CREATE TABLE IF NOT EXISTS RecordDraftBox (ID INTEGER PRIMARY KEY, IsTipDraftBox INTEGER)");
        }

        public void CreateDraftBoxMail()
        {
            Execute("CREATE TABLE IF NOT EXISTS DraftBoxMail (ID INTEGER PRIMARY KEY, MailSubject TEXT, MailCreateTime INTEGER)");
        }

        public void CreateUser()
        {
            // UserName is the key, so each name has one row; flags sit in INTEGER columns as 0/1
            // and times as tick counts, matching ToDb.
            Execute("CREATE TABLE IF NOT EXISTS User (UserName TEXT PRIMARY KEY, PassWord TEXT, IsLastLoginStatus INTEGER, LastLoginTime INTEGER, "
                + "ShareFile TEXT, AttachmentType INTEGER, AutoTransfer INTEGER, FileType INTEGER, FileFilter TEXT, FanWei INTEGER, "
                + "MinAttchmentSize REAL, MaxAttchmentSize REAL, SendMailTip INTEGER, ValidTimeInt INTEGER)");
        }

        public void CreateTip()
        {
            // Name is the key, so each tip has at most one row.
            Execute("CREATE TABLE IF NOT EXISTS Tip (Name TEXT PRIMARY KEY, NextNoTip INTEGER)");
        }

        public void CreateAdvancedSetting()
        {
            // ProxyMethod and ProxyInternet hold the enums' integer values; the port stays TEXT,
            // like the model's string property.
            Execute("CREATE TABLE IF NOT EXISTS AdvancedSetting (ID INTEGER PRIMARY KEY, ProxyMethod INTEGER, ProxyInternet INTEGER, ProxyAddress TEXT, "
                + "ProxyPort TEXT, ProxyCheckPassword INTEGER, ProxyUser TEXT, ProxyPassword TEXT, ServerAddress TEXT, UseCertification INTEGER, "
                + "CertificationAddress TEXT, UseCompanyUser INTEGER)");
        }
        #endregion

        #region 用户
        /// <summary>
        /// The user who signed in last, or null when none is stored.
        /// </summary>
        public UserModel LastUser()
        {
            // Sorting by the stored tick count puts the most recent sign-in first; LIMIT 1 leaves
            // one row or none, and FirstOrDefault turns none into null.
            return Query("SELECT * FROM User ORDER BY LastLoginTime DESC LIMIT 1", r => new UserModel
            {
                UserName = Text(r, "UserName"),
                PassWord = Text(r, "PassWord"),
                IsLastLoginStatus = Flag(r, "IsLastLoginStatus"),
                LastLoginTime = Time(r, "LastLoginTime"),
                ShareFile = Text(r, "ShareFile"),
                AttachmentType = Flag(r, "AttachmentType"),
                AutoTransfer = Flag(r, "AutoTransfer"),
                FileType = Flag(r, "FileType"),
                FileFilter = Text(r, "FileFilter"),
                FanWei = Flag(r, "FanWei"),
                MinAttchmentSize = Convert.ToDouble(r["MinAttchmentSize"]),
                MaxAttchmentSize = Convert.ToDouble(r["MaxAttchmentSize"]),
                SendMailTip = Flag(r, "SendMailTip"),
                ValidTimeInt = Convert.ToInt32(r["ValidTimeInt"]),
            }).FirstOrDefault();
        }

        /// <summary>
        /// Stores the user: a new UserName is inserted, a stored one gets the new values.
        /// </summary>
        public void Updata(UserModel user)
        {
            // INSERT OR REPLACE deletes any row with the same UserName and inserts this one, so
            // every column is overwritten, never merged; ToDb turns the bools into 0/1 and
            // LastLoginTime into its Ticks.
            Execute("INSERT OR REPLACE INTO User (UserName, PassWord, IsLastLoginStatus, LastLoginTime, ShareFile, AttachmentType, AutoTransfer, "
                + "FileType, FileFilter, FanWei, MinAttchmentSize, MaxAttchmentSize, SendMailTip, ValidTimeInt) VALUES (@UserName, @PassWord, "
                + "@IsLastLoginStatus, @LastLoginTime, @ShareFile, @AttachmentType, @AutoTransfer, @FileType, @FileFilter, @FanWei, "
                + "@MinAttchmentSize, @MaxAttchmentSize, @SendMailTip, @ValidTimeInt)",
                "@UserName", user.UserName, "@PassWord", user.PassWord, "@IsLastLoginStatus", user.IsLastLoginStatus,
                "@LastLoginTime", user.LastLoginTime, "@ShareFile", user.ShareFile, "@AttachmentType", user.AttachmentType,
                "@AutoTransfer", user.AutoTransfer, "@FileType", user.FileType, "@FileFilter", user.FileFilter, "@FanWei", user.FanWei,
                "@MinAttchmentSize", user.MinAttchmentSize, "@MaxAttchmentSize", user.MaxAttchmentSize, "@SendMailTip", user.SendMailTip,
                "@ValidTimeInt", user.ValidTimeInt);
        }
        #endregion

        #region 高级设置
        /// <summary>
        /// The newest stored settings, or new unstored defaults (ID 0) when none are stored.
        /// </summary>
        public AdvancedSettingModel LastAdvancedSetting()
        {
            // The highest ID counts as newest; the casts turn the stored integers back into enum
            // members by their order.
            return Query("SELECT * FROM AdvancedSetting ORDER BY ID DESC LIMIT 1", r => new AdvancedSettingModel
            {
                ID = Convert.ToInt32(r["ID"]),
                ProxyMethod = (AdvancedSettingModel.ProxyMethodType)Convert.ToInt32(r["ProxyMethod"]),
                ProxyInternet = (AdvancedSettingModel.ProxyInternetType)Convert.ToInt32(r["ProxyInternet"]),
                ProxyAddress = Text(r, "ProxyAddress"),
                ProxyPort = Text(r, "ProxyPort"),
                ProxyCheckPassword = Flag(r, "ProxyCheckPassword"),
                ProxyUser = Text(r, "ProxyUser"),
                ProxyPassword = Text(r, "ProxyPassword"),
                ServerAddress = Text(r, "ServerAddress"),
                UseCertification = Flag(r, "UseCertification"),
                CertificationAddress = Text(r, "CertificationAddress"),
                UseCompanyUser = Flag(r, "UseCompanyUser"),
            }).FirstOrDefault() ?? new AdvancedSettingModel();
        }

        public bool IsExistAdvancedSetting(int id)
        {
            // The reader returns true for each row, so the count is 0 or 1 because ID is the key;
            // Key never stores an ID below 1, so an unstored model's ID 0 finds nothing.
            return Query("SELECT ID FROM AdvancedSetting WHERE ID = @ID", r => true, "@ID", id).Count > 0;
        }

        public void UpdataAdvancedSetting(AdvancedSettingModel model)
        {
            // Changes only the row whose ID equals model.ID; with ID 0, Key binds NULL, WHERE ID =
            // NULL matches nothing, and no row changes, so an unstored model has to go through
            // InsertAdvancedSetting.
            Execute("UPDATE AdvancedSetting SET ProxyMethod = @ProxyMethod, ProxyInternet = @ProxyInternet, ProxyAddress = @ProxyAddress, "
                + "ProxyPort = @ProxyPort, ProxyCheckPassword = @ProxyCheckPassword, ProxyUser = @ProxyUser, ProxyPassword = @ProxyPassword, "
                + "ServerAddress = @ServerAddress, UseCertification = @UseCertification, CertificationAddress = @CertificationAddress, "
                + "UseCompanyUser = @UseCompanyUser WHERE ID = @ID", AdvancedSettingValues(model));
        }

        /// <summary>
        /// Stores the settings as a new row; model.ID is set to the row's ID (a new one when it was 0).
        /// </summary>
        public void InsertAdvancedSetting(AdvancedSettingModel model)
        {
            // A positive model.ID is inserted as given, so an ID that is already stored breaks the
            // primary key and throws from ExecuteNonQuery before model.ID is assigned.
            model.ID = Insert("INSERT INTO AdvancedSetting (ID, ProxyMethod, ProxyInternet, ProxyAddress, ProxyPort, ProxyCheckPassword, ProxyUser, "
                + "ProxyPassword, ServerAddress, UseCertification, CertificationAddress, UseCompanyUser) VALUES (@ID, @ProxyMethod, @ProxyInternet, "
                + "@ProxyAddress, @ProxyPort, @ProxyCheckPassword, @ProxyUser, @ProxyPassword, @ServerAddress, @UseCertification, "
                + "@CertificationAddress, @UseCompanyUser)", AdvancedSettingValues(model));
        }

        private static object[] AdvancedSettingValues(AdvancedSettingModel model)
        {
            // Update and insert share this list, so both bind the same twelve values; ID goes
            // through Key here, and ToDb later turns the enums and bools into integers.
            return new object[] { "@ID", Key(model.ID), "@ProxyMethod", model.ProxyMethod, "@ProxyInternet", model.ProxyInternet,
                "@ProxyAddress", model.ProxyAddress, "@ProxyPort", model.ProxyPort, "@ProxyCheckPassword", model.ProxyCheckPassword,
                "@ProxyUser", model.ProxyUser, "@ProxyPassword", model.ProxyPassword, "@ServerAddress", model.ServerAddress,
                "@UseCertification", model.UseCertification, "@CertificationAddress", model.CertificationAddress,
                "@UseCompanyUser", model.UseCompanyUser };
        }
        #endregion

        #region 邮件备份记录
        /// <summary>
        /// The newest backup record, or null when none is stored.
        /// </summary>
        public RecordMailModel LastRecordMail()
        {
            // The highest ID counts as newest; UploadLastMailTime compares equal to the value
            // written, but its Kind reads back as Unspecified.
            return Query("SELECT * FROM RecordMail ORDER BY ID DESC LIMIT 1", r => new RecordMailModel
            {
                ID = Convert.ToInt32(r["ID"]),
                UploadLastMailName = Text(r, "UploadLastMailName"),
                UploadLastMailTime = Time(r, "UploadLastMailTime"),
            }).FirstOrDefault();
        }

        /// <summary>
        /// Stores the record as a new row; model.ID is set to the row's ID.
        /// </summary>
        public void InsertRecordMail(RecordMailModel model)
        {
            // With ID 0, Key binds NULL and SQLite picks the next rowid; model.ID is then
            // overwritten with last_insert_rowid from the same connection.
            model.ID = Insert("INSERT INTO RecordMail (ID, UploadLastMailName, UploadLastMailTime) VALUES (@ID, @UploadLastMailName, @UploadLastMailTime)",
                "@ID", Key(model.ID), "@UploadLastMailName", model.UploadLastMailName, "@UploadLastMailTime", model.UploadLastMailTime);
        }

        public void UpdataRecordMail(RecordMailModel model)
        {
            // Binds model.ID directly rather than through Key, so an unstored record (ID 0)
            // matches no row and nothing changes.
            Execute("UPDATE RecordMail SET UploadLastMailName = @UploadLastMailName, UploadLastMailTime = @UploadLastMailTime WHERE ID = @ID",
                "@ID", model.ID, "@UploadLastMailName", model.UploadLastMailName, "@UploadLastMailTime", model.UploadLastMailTime);
        }
        #endregion

        #region 提示
        /// <summary>
        /// The stored tip of this name; a tip never stored is still shown (NextNoTip false).
        /// </summary>
        public TipModel FindTipModel(string name)
        {
            // Name is the key, so at most one row matches; the reader fills only NextNoTip from
            // the table.
            return Query("SELECT NextNoTip FROM Tip WHERE Name = @Name", r => new TipModel { NextNoTip = Flag(r, "NextNoTip") }, "@Name", name)
                .FirstOrDefault() ?? new TipModel();
        }
        #endregion

        #region 草稿箱
        /// <summary>
        /// The newest draft-box record, or null when none is stored.
        /// </summary>
        public RecordDraftBoxModel LastRecordDraftBox()
        {
            // The highest ID counts as newest.
            return Query("SELECT * FROM RecordDraftBox ORDER BY ID DESC LIMIT 1", r => new RecordDraftBoxModel
            {
                ID = Convert.ToInt32(r["ID"]),
                IsTipDraftBox = Flag(r, "IsTipDraftBox"),
            }).FirstOrDefault();
        }

        /// <summary>
        /// Stores the record with its ID (a new one when it is 0, then set on model).
        /// </summary>
        public void InsertRecordDraftBox(RecordDraftBoxModel model)
        {
            // A positive ID that is already stored breaks the primary key and throws before
            // model.ID is assigned.
            model.ID = Insert("INSERT INTO RecordDraftBox (ID, IsTipDraftBox) VALUES (@ID, @IsTipDraftBox)",
                "@ID", Key(model.ID), "@IsTipDraftBox", model.IsTipDraftBox);
        }

        public void UpdataRecordDraftBox(RecordDraftBoxModel model)
        {
            // Binds model.ID as it is, so an unstored record (ID 0) changes no row.
            Execute("UPDATE RecordDraftBox SET IsTipDraftBox = @IsTipDraftBox WHERE ID = @ID", "@ID", model.ID, "@IsTipDraftBox", model.IsTipDraftBox);
        }

        /// <summary>
        /// The recorded mails, in the order they were stored.
        /// </summary>
        public List<DraftBoxMailModel> AllDraftBoxMail()
        {
            // The row's ID is only used for ordering and is not copied into the models.
            return Query("SELECT * FROM DraftBoxMail ORDER BY ID", r => new DraftBoxMailModel
            {
                MailSubject = Text(r, "MailSubject"),
                MailCreateTime = Time(r, "MailCreateTime"),
            });
        }

        public void InsertDraftBoxMail(DraftBoxMailModel model)
        {
            // ID is left out, so SQLite assigns it; unlike the Insert helper, the new ID is not
            // read back into model.
            Execute("INSERT INTO DraftBoxMail (MailSubject, MailCreateTime) VALUES (@MailSubject, @MailCreateTime)",
                "@MailSubject", model.MailSubject, "@MailCreateTime", model.MailCreateTime);
        }

        public void DeleteAllDraftBoxMail()
        {
            // Removes every row in one statement; the table itself remains.
            Execute("DELETE FROM DraftBoxMail");
        }
        #endregion

        #region 数据库访问
        /// <summary>
        /// Runs sql with the parameters given as name/value pairs on a connection of its own.
        /// </summary>
        private T Run<T>(string sql, object[] nameValues, Func<SqliteCommand, T> run)
        {
            // Everything below, from the folder lookup to reading the results, runs under the
            // lock, so a slow statement holds up every other call.
            lock (lockobj)
            {
                // Recomputed on every call, so the path follows the ApplicationData folder of the
                // current user.
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evritra", "EvritraData");
                // CreateDirectory does nothing when the folder exists; SQLite creates the file
                // itself the first time it is opened.
                Directory.CreateDirectory(folder);
                // Both are disposed when run returns or throws, so the connection is closed after
                // every call.
                using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(folder, "Evritra.db")))
                using (SqliteCommand command = new SqliteCommand(sql, connection))
                {
                    connection.Open();
                    // nameValues alternates name and value: index 0 is a name, 1 its value, 2 the
                    // next name; an odd count makes nameValues[i + 1] throw
                    // IndexOutOfRangeException.
                    for (int i = 0; i < nameValues.Length; i += 2)
                    {
                        // The cast requires every even slot to hold a string.
                        command.Parameters.AddWithValue((string)nameValues[i], ToDb(nameValues[i + 1]));
                    }
                    // run must finish all use of the command here, because the connection closes
                    // as soon as it returns; this is why Query copies rows into a list first.
                    return run(command);
                }
            }
        }

        private void Execute(string sql, params object[] nameValues)
        {
            // The count of affected rows is discarded.
            Run(sql, nameValues, c => c.ExecuteNonQuery());
        }

        /// <summary>
        /// Runs an INSERT and returns the ID of the new row.
        /// </summary>
        private int Insert(string sql, params object[] nameValues)
        {
            return Run(sql, nameValues, c =>
            {
                // The INSERT runs first on this same connection, which last_insert_rowid needs,
                // since it reports the last row inserted on that connection.
                c.ExecuteNonQuery();
                c.CommandText = "SELECT last_insert_rowid()";
                // The follow-up statement takes no parameters, so the INSERT's parameters are
                // cleared.
                c.Parameters.Clear();
                // A rowid above int.MaxValue would make ToInt32 throw OverflowException.
                return Convert.ToInt32(c.ExecuteScalar());
            });
        }

        /// <summary>
        /// Reads every row into a list before returning, because the reader and connection close
        /// when Run ends; no rows give an empty list, never null.
        /// </summary>
        private List<T> Query<T>(string sql, Func<IDataRecord, T> read, params object[] nameValues)
        {
            return Run(sql, nameValues, c =>
            {
                List<T> rows = new List<T>();
                using (SqliteDataReader reader = c.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // read gets the live reader, so it must copy values out and not keep the
                        // record.
                        rows.Add(read(reader));
                    }
                }
                return rows;
            });
        }

        /// <summary>
        /// ID 0 goes in as NULL, so SQLite gives the row a new ID.
        /// </summary>
        private static object Key(int id)
        {
            // Zero and negative IDs both become null, so Key(0) and Key(-3) each bind SQL NULL
            // through ToDb.
            return id > 0 ? (object)id : null;
        }

        private static object ToDb(object value)
        {
            // null becomes DBNull, so AddWithValue binds SQL NULL.
            if (value == null)
            {
                return DBNull.Value;
            }
            if (value is DateTime)
            {
                // Stored as a tick count: one second after DateTime.MinValue is stored as
                // 10000000, and Time builds the DateTime back from it.
                return ((DateTime)value).Ticks;
            }
            if (value is bool)
            {
                // Flag reads any non-zero value back as true.
                return (bool)value ? 1 : 0;
            }
            if (value is System.Enum)
            {
                // Enums go in as their integer, so ManualProxy is stored as 2.
                return Convert.ToInt32(value);
            }
            // Strings, numbers and other values pass through unchanged for the provider to bind.
            return value;
        }

        private static string Text(IDataRecord r, string name)
        {
            // A NULL column gives "" because Convert.ToString turns DBNull into an empty string.
            return Convert.ToString(r[name]);
        }

        private static bool Flag(IDataRecord r, string name)
        {
            // Convert.ToInt64 throws InvalidCastException on DBNull, so a NULL flag column makes
            // the row read fail.
            return Convert.ToInt64(r[name]) != 0;
        }

        private static DateTime Time(IDataRecord r, string name)
        {
            // The reverse of ToDb's Ticks; the resulting Kind is Unspecified.
            return new DateTime(Convert.ToInt64(r[name]));
        }
        #endregion
    }
}
