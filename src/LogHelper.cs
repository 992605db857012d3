/*
 * Appends timestamped lines to one log file per category and day, under a configurable folder.
 * WriteLog builds the path from LogPath, LogFielPrefix, the category name and the current date.
 * When the file is absent, it creates the file and its folder through CreateFile and FolderCreate,
 * then appends the entry. Exceptions raised inside the private WriteLog are swallowed, so a
 * logging failure does not reach the caller.
 */
using System;
using System.Text;
using System.IO;

namespace PELRIFEN.SerialPort
{
    public enum LogFile
    {
        Info,
        Warning,
        Debug,
        Error
    }

    public class LogHelper
    {
        static LogHelper()
        {
            // Registers the code-page encodings so that Encoding.GetEncoding("GB2312") in
            // CreateFile resolves on runtimes that do not include them by default.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        private static string logPath = string.Empty;

        public static string LogPath
        {
            get
            {
                // An empty value, including one assigned through the setter, falls back to a
                // "Logs" folder under the application base directory. A custom value is joined
                // directly to the file name, so it needs a trailing directory separator.
                if (logPath == string.Empty)
                {
                    logPath = System.AppDomain.CurrentDomain.BaseDirectory + "Logs" + Path.DirectorySeparatorChar;
                }
                return logPath;
            }
            set
            {
                logPath = value;
            }
        }

        private static string logFielPrefix = string.Empty;

        public static string LogFielPrefix
        {
            get
            {
                return logFielPrefix;
            }
            set
            {
                logFielPrefix = value;
            }
        }

        private static void WriteLog(string logFile, string msg)
        {
            try
            {
                // With an empty prefix and LogFile.Error, this yields LogPath +
                // "Error_yyyyMMdd.Log", so each category starts a new file every day.
                string logFilePath = LogPath + LogFielPrefix + logFile + "_" + DateTime.Now.ToString("yyyyMMdd") + ".Log";
                if (!FileExists(logFilePath)) CreateFile(logFilePath, "");

                using (StreamWriter writer = File.AppendText(logFilePath))
                {
                    // Combined with WriteLine, this ends each entry with two line breaks, leaving
                    // a blank line between entries.
                    msg += "\r\n";
                    writer.WriteLine((DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss: ") + msg));
                    writer.Close();
                }
            }
            catch
            {
            }
        }

        public static void WriteLog(LogFile logFile, string msg)
        {
            WriteLog(logFile.ToString(), msg);
        }

        public static void WriteLog(LogFile logFile, Type type, string msg)
        {
            msg = type.FullName + "---------" + msg;
            WriteLog(logFile, msg);
        }

        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        /// <param name="filename">文件绝对物理路径</param>
        /// <returns>[true]存在[false]不存在</returns>
        public static bool FileExists(string filename)
        {
            return File.Exists(filename);
        }


        /// <summary> 
        /// 创建文件
        /// </summary> 
        /// <param name="filename">文件绝对物理路径</param> 
        /// <param name="pagestr">代码</param> 
        public static void CreateFile(string filename, string pagestr)
        {
            filename = filename.Replace('/', Path.DirectorySeparatorChar);
            if (filename.IndexOf(Path.DirectorySeparatorChar) > -1) FolderCreate(filename.Substring(0, filename.LastIndexOf(Path.DirectorySeparatorChar)));
            StreamWriter fs1 = new StreamWriter(filename, false, Encoding.GetEncoding("GB2312"));
            fs1.Write(pagestr);
            fs1.Close();
        }

        /// <summary> 
        /// 递归创建文件夹
        /// </summary> 
        /// <param name="Path">要创建文件夹绝对物理路径</param> 
        public static void FolderCreate(string Path)
        {
            if (!Directory.Exists(Path))
            {
                Directory.CreateDirectory(Path);
            }
        }

    }
}
