 /*
  * Holds the bundle display name, read from the XML attribute DisplayName.
  */
 namespace SQLWaysBA.Models
{
	using System.Xml.Serialization;

	public class BundleAttributes
	{
		[XmlAttribute("DisplayName")]
		public string DisplayName
		{
			get;
			set;
		}
	}
}
