using ActiproSoftware.Products;

namespace ExpressConverter.Common;

/// <summary>
/// Registers the Actipro licence before any Actipro control is created.
/// </summary>
public static class LicenseStore
{
	/// <summary>
	/// The repository holds no licensee or key, so both are empty.
	/// </summary>
	public static void Apply()
		=> ActiproLicenseManager.RegisterLicense(string.Empty, string.Empty);
}
