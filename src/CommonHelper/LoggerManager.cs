using System;
using System.IO;
using System.Threading;
using CommonHelper.Def;
using CommonHelper.Enum;

namespace CommonHelper
{
    /// <summary>
    /// Hands out the loggers. All of them append to one file,
    /// &lt;ApplicationData&gt;\Evritra\EvritraData\Log\Evritra.log, a line per call with the time,
    /// layer, logger name and thread id.
    /// </summary>
    public class LoggerManager
    {
        #region 字段
        private static readonly LoggerManager instance = new LoggerManager();
        private static readonly object lockobj = new object();
        #endregion

        #region 属性
        public static LoggerManager Instance
        {
            get { return instance; }
        }
        #endregion

        #region 构造函数
        private LoggerManager()
        {
        }
        #endregion

        #region 方法
        public ILogger Create(LayerEnum layer, string name)
        {
            return new FileLogger(layer, name);
        }

        /// <summary>
        /// The folder is looked up at every write, so it follows ApplicationData (XDG_CONFIG_HOME
        /// under Mono). Writers on several threads take turns on the file.
        /// </summary>
        private static void Write(LayerEnum layer, string name, string tag, string message)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] [{2}] [{3}]{4} {5}{6}",
                DateTime.Now, layer, name, Thread.CurrentThread.ManagedThreadId, tag, message, Environment.NewLine);
            lock (lockobj)
            {
                try
                {
                    string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evritra", "EvritraData", "Log");
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, "Evritra.log"), line);
                }
                catch (Exception)
                {
                    // Callers log from their catch blocks, so a failed write must not throw.
                }
            }
        }
        #endregion

        #region FileLogger
        private class FileLogger : ILogger
        {
            private readonly LayerEnum layer;
            private readonly string name;

            public FileLogger(LayerEnum layer, string name)
            {
                this.layer = layer;
                this.name = name;
            }

            public void Debugs(string message)
            {
                Write(layer, name, "", message);
            }

            public void Debugs(Exception ex)
            {
                Write(layer, name, "", Convert.ToString(ex));
            }

            public void DebugsFolder(string message)
            {
                Write(layer, name, " [Folder]", message);
            }

            public void DebugsUpload(string message)
            {
                Write(layer, name, " [Upload]", message);
            }

            public void DebugsUploadLittle(string message)
            {
                Write(layer, name, " [UploadLittle]", message);
            }

            public void DebugsNetSelect(string message)
            {
                Write(layer, name, " [NetSelect]", message);
            }
        }
        #endregion
    }
}
