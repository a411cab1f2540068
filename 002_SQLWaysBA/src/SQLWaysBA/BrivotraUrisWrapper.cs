/*
 * Reads download addresses from an embedded XML resource. GetUris picks the Country element whose
 * name matches the chosen country, falls back to the DEFAULT entry, and collects the text of its
 * uri children in document order. The other helpers detect the user's country over the network:
 * one request gets the external IP, and a geolocation request with that IP appended returns XML
 * holding a three-letter country code. Every network or parse failure is logged and yields an
 * empty string rather than an exception.
 */
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Xml;

namespace SQLWaysBA
{
    static class BrivotraUrisWrapper
    {
        /// <summary>
        /// The result is an empty collection when the resource cannot be read or no Country node
        /// matches either name.
        /// </summary>
        public static StringCollection GetUris()
        {
            StringCollection uris = new StringCollection();
            // Define the country of the user
            string UsedCountry = "DEFAULT";
            Logger.Log("Used Country: " + UsedCountry);
            // Get the country uris file
            XmlDocument doc = AssemblyHelper.LoadXmlFile("SQLWaysBA.Resources.Uris.uris.xml");
            // Search the country uri list by the defined country
            XmlNode node = FindNodeWithAttribute(doc, "Countries/Country", "name", UsedCountry);
            if (node == null)
            {
                node = FindNodeWithAttribute(doc, "Countries/Country", "name", "DEFAULT");
            }
            if (node != null)
            {
                // The relative path "uri" selects only direct children of the chosen Country node,
                // so nested elements of that name are not collected.
                foreach (XmlNode uri in node.SelectNodes("uri"))
                {
                    uris.Add(uri.InnerText);
                    Logger.Log(string.Format("added uri={0}", uri.InnerText));
                }
            }
            return uris;
        }
        /// <summary>
        /// Loads the countries resource again on every call and returns the continent attribute of
        /// the first Country whose iso3 matches. It returns "DEFAULT" when there is no such node or
        /// attribute.
        /// </summary>
        static string GetContinentFromResources(string iso3country)
        {
            string continent = "DEFAULT";
            // Search the continent by the country name
            XmlNode node = FindNodeWithAttribute(AssemblyHelper.LoadXmlFile("SQLWaysBA.Resources.Uris.countries.xml"),
                "Countries/Country", "iso3", iso3country);
            if (node != null && node.Attributes["continent"] != null)
            {
                continent = node.Attributes["continent"].Value;
            }
            Logger.Log(continent);
            return continent;
        }
        /// <summary>
        /// Returns the first match in document order, or null if none matches. The string
        /// comparison is ordinal and case-sensitive, so "default" would not match "DEFAULT". Nodes
        /// that have no attributes are skipped.
        /// </summary>
        static XmlNode FindNodeWithAttribute(XmlDocument doc, string path, string attributeName, string attributeVal)
        {
            foreach (XmlNode node in doc.SelectNodes(path))
            {
                if (node.Attributes != null && node.Attributes[attributeName] != null &&
                    node.Attributes[attributeName].Value == attributeVal)
                {
                    return node;
                }
            }
            return null;
        }
        /// Gets the web service address for finding the geolocation info
        static string WebServiceApigurusCom
        {
            get
            {
                return
                    "http://services.apigurus.com/iplocation/locateip?key=YOUR_API_KEY&ip=";
            }
        }

        static string WebServiceIcanhazipCom
        {
            get { return "http://icanhazip.com"; }
        }

        /// Gets the external IP address of the current computer
        /// using a third-party web service.
        ///
        static string GetExternalIPAddress
        {
            // Every read of this property sends a new network request.
            get { return GetResponseText(WebServiceIcanhazipCom); }
        }

        /// <summary>
        /// Only WebException is caught, so other exceptions reach the caller. On a failed request
        /// the result is "".
        /// </summary>
        static string GetResponseText(string address)
        {
            string output = "";
            try
            {
                WebRequest request = WebRequest.Create(address);
                WebResponse response = request.GetResponse();
                using (StreamReader readStream = new StreamReader(response.GetResponseStream()))
                {
                    output = readStream.ReadToEnd();
                }
            }
            catch (WebException e)
            {
                Logger.Log(e.Message);
            }
            return output;
        }

        /// Gets the Country info from a third-party web service.
        static string GetCountryFromWebService()
        {
            string ISO3 = "";
            if (ISO3 == "")
            {
                // The external IP is appended to the geolocation address, whose query string ends
                // with the ip parameter. If the IP lookup fails, the request goes out with an
                // empty ip value.
                string result = GetResponseText(WebServiceApigurusCom + GetExternalIPAddress);
                // An empty result means the request failed, so parsing is skipped and the code
                // stays "".
                if (result != "")
                {
                    ISO3 = GetCountryFromApigurusComResponse(result);
                }
            }
            Logger.Log(string.Format("GetCountryFromWebService = {0}", ISO3));
            return ISO3;
        }

        /// Parses the <see cref="http://apigurus.com"/> XML response.
        /// The response contains country info for the specified IP address.
        /// The service is used for country detection.
        /// See http://apigurus.com/iplocation/api.php
        ///
        static string GetCountryFromApigurusComResponse(string response)
        {
            string ISO3 = "";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(response);

                // The path starts at the document root. Only the first matching element is used,
                // and if none matches the result is "".
                XmlNodeList nodes = doc.SelectNodes("response/geolocation_data/country_code_iso3166alpha3");
                if (nodes.Count > 0)
                    ISO3 = nodes.Item(0).InnerText;
            }
            catch (XmlException e)
            {
                // Malformed XML is logged and gives "", the same result as a missing country
                // element.
                Logger.Log(string.Format("XmlException : {0}", e.Message));
            }

            return ISO3;
        }
    }
}
