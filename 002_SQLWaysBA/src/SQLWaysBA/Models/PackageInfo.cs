 /*
  * One package's properties taken from WixPackageProperties XML attributes, with Id mapped to the
  * Package attribute; all values, DownloadSize included, are kept as strings.
  */
 namespace SQLWaysBA.Models
{
	using System.Xml.Serialization;

	public class PackageInfo
	{
		[XmlAttribute("Package")]
		public string Id
		{
			get;
			set;
		}

		[XmlAttribute("DisplayName")]
		public string DisplayName
		{
			get;
			set;
		}

		[XmlAttribute("Description")]
		public string Description
		{
			get;
			set;
		}

		[XmlAttribute("ProductShortName")]
		public string ProductShortName
		{
			get;
			set;
		}

		[XmlAttribute("DownloadSize")]
		public string DownloadSize
		{
			get;
			set;
		}
	}
}
