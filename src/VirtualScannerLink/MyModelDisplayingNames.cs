using System.Collections.Generic;
using System.Reflection;
using System.IO;

namespace VirtualScannerLink
{
    //With this feature, it's much easier to custom scanner displaying names without recompile.
    internal class MyModelDisplayingNames
    {
        /// <summary>
        /// Reads the "displayname" section of model.ini, which sits beside the executable, so names
        /// can change without a rebuild.
        /// </summary>
        public static Dictionary<string, string> GetDefinedModelDisplayingNames()
        {
            return MySystem.MyIni.GetKeyValuePairs(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\model.ini", "displayname");
        }
    }
}
