 /*
  * XML-serializable root of the bootstrapper application data, made of one bundle properties
  * element and a list of package properties elements.
  */
 namespace SQLWaysBA.Models
{
	using System.Collections.ObjectModel;
	using System.Xml.Serialization;

	[XmlRoot("BootstrapperApplicationData", Namespace = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData", IsNullable=false)]
	public class BundleInfo
	{
		private Collection<PackageInfo> _packages;

		public BundleInfo()
		{
			this._packages = new Collection<PackageInfo>();
		}

		[XmlElement("WixBundleProperties")]
		public BundleAttributes BundleAttributes
		{
			get;
			set;
		}

		[XmlElement("WixPackageProperties")]
		public Collection<PackageInfo> Packages
		{
			// Getter only; XmlSerializer adds each WixPackageProperties element into this
			// collection, which the constructor creates.
			get
			{
				return this._packages;
			}
		}
	}
}
