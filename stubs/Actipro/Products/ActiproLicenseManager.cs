// Stand-in for the Actipro licence registration: it only keeps what it is given and checks nothing.
namespace ActiproSoftware.Products;

public static class ActiproLicenseManager
{
    public static string Licensee { get; private set; }

    public static string LicenseKey { get; private set; }

    public static void RegisterLicense(string licensee, string licenseKey)
    {
        Licensee = licensee;
        LicenseKey = licenseKey;
    }
}
