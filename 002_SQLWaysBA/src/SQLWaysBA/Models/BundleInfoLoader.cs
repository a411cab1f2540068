 /*
  * Reads BootstrapperApplicationData.xml from the directory of the executing assembly and
  * deserializes it into a BundleInfo.
  */
 namespace SQLWaysBA.Models
{
	using System.IO;
	using System.Reflection;
	using System.Xml;
	using System.Xml.Serialization;

	public class BundleInfoLoader
	{
		public static BundleInfo Load()
		{
			string fileName = "BootstrapperApplicationData.xml";
			string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), fileName);

			XmlSerializer serializer = new XmlSerializer(typeof(BundleInfo));
			// FileMode.Open throws if the file is absent; the stream is closed once deserializing
			// returns.
			using (FileStream fs = new FileStream(path, FileMode.Open))
			{
				XmlReader reader = XmlReader.Create(fs);
				return (BundleInfo)serializer.Deserialize(reader);
			}
		}
	}
}
