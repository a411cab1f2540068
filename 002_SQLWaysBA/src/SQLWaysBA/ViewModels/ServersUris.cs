/*
 * Exposes one static read-only download base address, readable through reflection such as
 * UrisWrapper.GetUris<ServersUris>.
 */
namespace SQLWaysBA.ViewModels
{
    class ServersUris
    {
        public static string Vc14RedistributableUri
        {
            get { return vc14RedistributableUri; }
        }

        private static string vc14RedistributableUri = "https://download.microsoft.com/download/6/A/A/6AA4EDFF-645B-48C5-81CC-ED5963AEAD48/";
    }
}
