using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace SQLWaysBA
{
    /// <summary>
    /// Loads XML files embedded in this assembly by manifest resource name.
    /// </summary>
    static class AssemblyHelper
    {
        public static XmlDocument LoadXmlFile(string pathToFile)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                // A missing resource yields a null stream and the reader throws, which lands in
                // the catch below.
                doc.Load(new StreamReader(asm.GetManifestResourceStream(pathToFile)));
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
