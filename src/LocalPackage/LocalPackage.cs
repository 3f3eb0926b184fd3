using System.IO;
using System.Reflection;

namespace LocalPackage
{
    public static class LocalPackage
    {
        private const string DefaultBrandName = "Melrovik";

        /// <summary>
        /// [LocalPackage] BrandName= of LocalPackage.ini beside the executable, read on every call;
        /// "Melrovik" when the file or the key is missing.
        /// </summary>
        public static string BrandName
        {
            get
            {
                string iniFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\LocalPackage.ini";
                return new MySystem.MyIni(iniFile).GetKeyValue("LocalPackage", "BrandName", DefaultBrandName);
            }
        }
    }
}
