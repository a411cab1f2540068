/*
 * Loads an XML document from a resource embedded in the running assembly, addressed by its full
 * manifest name. Any failure, including a missing resource, is logged, and the method then returns
 * an empty document. Queries on that empty document simply match no nodes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace SQLWaysBA
{
    static class AssemblyHelper
    {
        public static XmlDocument LoadXmlFile(string pathToFile)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                using (var reader = new StreamReader(asm.GetManifestResourceStream(pathToFile)))
                    doc.Load(reader);
            }
            catch (Exception ex)
            {
                Logger.Log(ex.Message);
                Logger.Log("Error accessing assembly resources!");
            }
            return doc;
        }
    }
}
