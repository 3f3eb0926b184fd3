using System;
using System.IO;

namespace MyDiagnosis
{
    public static class MyDebug
    {
        private static readonly object m_Lock = new object();

        /// <summary>
        /// Appends one line to the file, path as given; a failure to write is ignored.
        /// </summary>
        public static void Write(string fileName, string message, bool bPrintLocalTime)
        {
            string line = (bPrintLocalTime ? DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff ") : "") + message + Environment.NewLine;
            try
            {
                lock (m_Lock)
                {
                    File.AppendAllText(fileName, line);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Size in bytes, 0 when the file is absent.
        /// </summary>
        public static long GetLogFileSize(string fileName)
        {
            try
            {
                FileInfo info = new FileInfo(fileName);
                return info.Exists ? info.Length : 0;
            }
            catch
            {
                return 0;
            }
        }
    }
}
