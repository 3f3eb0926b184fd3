using System;
using System.IO;
using System.Reflection;

namespace MySystem
{
    public static class MyApp
    {
        /// <summary>
        /// When the executable was built: the time its file was written.
        /// </summary>
        public static DateTime GetBuildDateTime()
        {
            return File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location);
        }
    }
}
