using System.Xml;

namespace MyXml
{
    public static class MyXmlHelper
    {
        /// <summary>
        /// Loads the file; false with a null document when it is missing or not well-formed XML.
        /// </summary>
        public static bool GetXmlContent(string path, out XmlDocument xmlDoc)
        {
            xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(path);
                return true;
            }
            catch
            {
                xmlDoc = null;
                return false;
            }
        }

        /// <summary>
        /// The attribute's value, or "" when the node or the attribute is missing.
        /// </summary>
        public static string GetXNodeAttribute(ref XmlNode node, string name)
        {
            XmlAttribute attribute = (node == null || node.Attributes == null) ? null : node.Attributes[name];
            return (attribute == null) ? "" : attribute.Value;
        }
    }
}
