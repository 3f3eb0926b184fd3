using System.Drawing;

namespace VirtualScannerLink.Properties
{
    /// <summary>
    /// The About page's brand images. The brand art is not part of this source: each is a blank
    /// 456 x 116 placeholder PNG embedded beside this file.
    /// </summary>
    internal static class Resources
    {
        internal static Image V_About
        {
            get { return GetImage("V_About.png"); }
        }

        internal static Image IRIS_About
        {
            get { return GetImage("IRIS_About.png"); }
        }

        internal static Image A_About
        {
            get { return GetImage("A_About.png"); }
        }

        private static Image GetImage(string name)
        {
            return Image.FromStream(typeof(Resources).Assembly.GetManifestResourceStream("VirtualScannerLink.Properties." + name));
        }
    }
}
