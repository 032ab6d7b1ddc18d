/*
 * Appends timestamped, level-tagged lines to a per-day file inside a subfolder of the
 * application's base directory. Each public level method, including the exception overload, passes
 * a level name to Write. Write builds the path, creates the folder if needed and appends one line
 * while holding a single static lock.
 */
using System;
using System.IO;

namespace Common.Helper
{
    /// <summary>
    /// 日志帮助类,按天写入程序目录下的指定文件夹
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// There is one lock for all folders, so writers to different folders also wait on each
        /// other; this keeps lines from two threads from interleaving in one file.
        /// </summary>
        private static readonly object _Lock = new object();

        /// <summary>
        /// 调试日志
        /// </summary>
        public static void Debug(string folder, string message)
        {
            Write(folder, "DEBUG", message);
        }

        /// <summary>
        /// 信息日志
        /// </summary>
        public static void Info(string folder, string message)
        {
            Write(folder, "INFO", message);
        }

        /// <summary>
        /// 错误日志
        /// </summary>
        public static void Error(string folder, string message)
        {
            Write(folder, "ERROR", message);
        }

        /// <summary>
        /// 致命错误日志
        /// </summary>
        public static void Fatal(string folder, string message)
        {
            Write(folder, "FATAL", message);
        }

        /// <summary>
        /// 致命错误日志(含异常)
        /// </summary>
        public static void Fatal(string folder, string message, Exception e)
        {
            // Concatenating calls the exception's ToString, so the message and stack trace go on
            // the lines after the text; a null exception adds only the line break.
            Write(folder, "FATAL", message + Environment.NewLine + e);
        }

        /// <summary>
        /// 追加一行日志
        /// </summary>
        private static void Write(string folder, string level, string message)
        {
            string directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
            lock (_Lock)
            {
                // CreateDirectory does nothing when the folder already exists, so calling it on
                // every write keeps logging working if the folder is deleted while running.
                Directory.CreateDirectory(directory);
                // The file is named by the local date, so a new file starts each day; for example,
                // Info("Log", "hi") appends "<time> [INFO] hi" to Log\<date>.log.
                File.AppendAllText(Path.Combine(directory, DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                    string.Format("{0} [{1}] {2}{3}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), level, message, Environment.NewLine));
            }
        }
    }
}
