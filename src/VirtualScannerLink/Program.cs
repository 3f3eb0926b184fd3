using System;
using System.Windows.Forms;

namespace VirtualScannerLink
{
    static class Program
    {
        /// <summary>
        /// VirtualScannerLink.exe [-lang=NNNN]: the locale id, such as 1028, for this run instead of
        /// the saved one.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string localeId = "";
            foreach (string arg in args)
            {
                if (arg.StartsWith("-lang=", StringComparison.OrdinalIgnoreCase))
                {
                    localeId = arg.Substring("-lang=".Length);
                }
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1(localeId));
        }
    }
}
