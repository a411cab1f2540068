/*
 * Loads a license, verifies it and renders it as readable text. The input is base64 JSON,
 * optionally wrapped in BEGIN/END marker lines. For an online license, that JSON is replaced by
 * the body returned from a validation endpoint, which is posted this machine's fingerprint. The
 * payload in data.enc is AES-GCM decrypted with a key derived from kPublicKey and checked against
 * the Ed25519 signature in data.sig. The result is stored in obj. The instance query methods read
 * obj, and GetFormatLicenseText builds its report by passing one string through several helpers in
 * turn.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using ExpressConverter.Common;
using System.Collections.Generic;
using System.Globalization;

namespace ExpressConverter
{
    public class LicenseParser
    {
        // placeholder: license-signing public key
        private static readonly byte[] kPublicKey = new byte[32];

        /// <summary>
        /// These are relative paths; GetLicenseFilePaths joins them to the user and common
        /// documents folders.
        /// </summary>
        public static readonly string BRIVOTRA_LICENSE_FILE_PATH = @"Brivotra\License Key.txt";
        public static readonly string CONVERTUM_LICENSE_FILE_PATH = "Convertum\\License Key.txt";

        /// <summary>
        /// PrepareLicenseFile strips the markers only when the content starts or ends with them
        /// exactly. Whitespace is not trimmed first, so a trailing newline after the END marker
        /// keeps it in place, and base64 decoding then fails.
        /// </summary>
        private static readonly string LICENSE_FILE_BEGIN = "-----BEGIN LICENSE FILE-----";
        private static readonly string LICENSE_FILE_END = "-----END LICENSE FILE-----";

        private static readonly string THIS_PRODUCT = "Brivotra Toolkit";
        private static readonly string SUPPORT_MAIL = "support@vendor.example";
        /// <summary>
        /// Placeholder {0} receives the product name and {1} the contact address.
        /// </summary>
        private static readonly string LICENSE_INVALID_PRODUCT_FORMAT
            = "Current license doesn't allow using {0}. For using {0} you need another license.\n" +
              "Please, request it from your business manager or contact us: {1}";

        internal static readonly string CHY_REG_CODE_PRODUCT_LICENSE_START_DATE = "The start date of the license is";
        internal static readonly string CHY_REG_CODE_PRODUCT_LICENSE_EXPIRED = "The product license has expired";

        /// <summary>
        /// License JSON values are converted to these enums by ToObject, so renaming or reordering
        /// members changes which names or numbers parse.
        /// </summary>
        public enum LicenseProductEdition
        {
            Standard, Professional, Enterprise, Ultimate, Corporate, ISV, Unlimited, Demo, Free, Basic, Unknown
        }
        public enum LicenseProductType
        {
            BrivotraToolkit, BrivotraSQLWaysToolkit, Convertum, BrivotraToolkitLinux, ConvertumLinux, ExpressConverter, Assessment, Unknown
        }

        /// <summary>
        /// Decides only whether Init asks the online validator for the real license body.
        /// </summary>
        private enum LicenseType
        {
            Online, Offline
        }

        /// <summary>
        /// Holds the decrypted, signature-checked payload. It is assigned only after verification
        /// succeeds in Init.
        /// </summary>
        private JObject obj;

        public LicenseParser(string licenseContent)
        {
            Init(licenseContent);
        }

        /// <summary>
        /// Reads the first license file that exists and throws LicenseParserException when none is
        /// found.
        /// </summary>
        public LicenseParser()
        {
            string licensePath = null!;

            // Array.Find returns the first match in list order, so the user documents folder wins
            // over the common one for each file name.
            var path = Array.Find(GetLicenseFilePaths(), File.Exists);
            if (path != null)
            {
                licensePath = path;
            }

            if (licensePath == null)
            {
                throw new LicenseParserException("License file doesn't exist!");
            }

            Init(File.ReadAllText(licensePath));
        }

        /// <summary>
        /// Distinct drops repeated entries when the user and common documents folders resolve to
        /// the same path.
        /// </summary>
        public static string[] GetLicenseFilePaths()
        {
            return new List<string>
            {
                Path.Combine(FileSystemUtils.GetUserDocuments(), BRIVOTRA_LICENSE_FILE_PATH),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), BRIVOTRA_LICENSE_FILE_PATH),
                Path.Combine(FileSystemUtils.GetUserDocuments(), CONVERTUM_LICENSE_FILE_PATH),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), CONVERTUM_LICENSE_FILE_PATH),
            }
            .Distinct()
            .ToArray();
        }

        /// <summary>
        /// Posts the fingerprint as JSON and blocks until the reply arrives. The HTTP status is not
        /// examined; the body goes through PrepareLicenseFile, so a body that is not base64 throws
        /// a FormatException there.
        /// </summary>
        private static JObject RequestForOnlineLicense(string uid, string fingerprint)
        {
            using HttpClient httpClient = new HttpClient();

            var requestData = new JObject
            {
                ["fingerprint"] = fingerprint
            };
            var content = new StringContent(requestData.ToString());
            content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json");

            var validatorResponse = httpClient.PostAsync($"https://licensing.example/v1/licenses/{uid}/actions/validate", content).GetAwaiter().GetResult();
            var responseContent = validatorResponse.Content.ReadAsStringAsync().GetAwaiter().GetResult();

            return JObject.Parse(PrepareLicenseFile(responseContent));
        }

        /// <summary>
        /// Turns a marker-wrapped or bare base64 text into the UTF-8 JSON string it encodes.
        /// </summary>
        private static string PrepareLicenseFile(string licenseFileContent)
        {
            if (licenseFileContent.StartsWith(LICENSE_FILE_BEGIN))
            {
                // For "-----BEGIN LICENSE FILE-----abc=" this leaves "abc=".
                licenseFileContent = licenseFileContent.Substring(LICENSE_FILE_BEGIN.Length, licenseFileContent.Length - LICENSE_FILE_BEGIN.Length);
            }

            if (licenseFileContent.EndsWith(LICENSE_FILE_END))
            {
                licenseFileContent = licenseFileContent.Substring(0, licenseFileContent.Length - LICENSE_FILE_END.Length);
            }

            var licenseFileBytes = Convert.FromBase64String(licenseFileContent);
            return Encoding.UTF8.GetString(licenseFileBytes);
        }

        private void Init(string licenseFileContent)
        {
            var parsedLicenseFile = JObject.Parse(PrepareLicenseFile(licenseFileContent));

            // Both uid and type are checked before anything else, although uid is used only on the
            // online path.
            if (!parsedLicenseFile.ContainsKey("uid") ||
                !parsedLicenseFile.ContainsKey("type"))
            {
                throw new LicenseParserException("License doesn't have obligatory fields!");
            }

            // An unknown name makes ToObject throw, while a number other than 0 or 1 converts
            // without error and is rejected by the next check.
            var type = parsedLicenseFile["type"]?.ToObject<LicenseType>();

            if (type != LicenseType.Online &&
                type != LicenseType.Offline)
            {
                throw new LicenseParserException("Unknown license type!");
            }

            if (type == LicenseType.Online)
            {
                // The server response replaces the whole parsed body, so data, sig and enc all
                // come from the server for online licenses.
                parsedLicenseFile = RequestForOnlineLicense(parsedLicenseFile["uid"]?.ToString()!, FingerprintGenerator.Generate());
            }

            var licenseContent = parsedLicenseFile["data"]?.ToObject<JObject>();

            // Rejects a payload whose data block is missing, not an object, or lacks sig or enc.
            if (!parsedLicenseFile.ContainsKey("data") ||
                licenseContent == null ||
                !licenseContent.ContainsKey("sig") ||
                !licenseContent.ContainsKey("enc"))
            {
                throw new LicenseParserException("License doesn't have obligatory fields!");
            }

            var sig = parsedLicenseFile["data"]?["sig"]?.ToString()!;
            var enc = parsedLicenseFile["data"]?["enc"]?.ToString()!;

            // The AES key is the SHA-256 of kPublicKey, giving 32 bytes for AES-256. Decryption
            // runs first because the signature covers the decrypted plaintext, not the enc text.
            var decryptedData = Decrypt(SHA256.HashData(kPublicKey), enc);

            var signature = Convert.FromBase64String(sig ?? "");
            var param = new Ed25519PublicKeyParameters(kPublicKey);
            var signer = new Ed25519Signer();

            // The false argument puts the signer in verify mode; the public key alone cannot sign.
            signer.Init(false, param);
            signer.BlockUpdate(decryptedData, 0, decryptedData.Length);
            if (!signer.VerifySignature(signature))
            {
                throw new LicenseParserException("Signature verification error!");
            }

            // obj is set only after the signature passes, and CheckFingerprint depends on it being
            // set.
            this.obj = JObject.Parse(Encoding.UTF8.GetString(decryptedData));

            if (!CheckFingerprint())
                throw new LicenseParserException("Mismatch fingerprints!");
        }

        /// <summary>
        /// A payload without fingerprints is not tied to a machine and passes. With the key
        /// present, it passes only if some entry equals the current fingerprint, so an empty array
        /// always fails.
        /// </summary>
        private bool CheckFingerprint()
        {
            if (obj == null || !obj.ContainsKey("fingerprints"))
                return true;

            var curentFingerprint = FingerprintGenerator.Generate();
            var fingerprints = obj["fingerprints"];

            if (fingerprints != null)
            {
                foreach (JValue fingerprint in fingerprints.ToArray().Cast<JValue>())
                {
                    if (curentFingerprint == fingerprint.ToString())
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// BouncyCastle GCM expects the tag at the end of the input when decrypting, so the tag is
        /// appended to the ciphertext. The 128 means a 16-byte tag. DoFinal checks the tag and
        /// throws on mismatch, and that error is wrapped here.
        /// </summary>
        private static byte[] AesGcmDecrypt(byte[] encrypted, byte[] key, byte[] iv, byte[] tag)
        {
            byte[] outBuffer;

            try
            {
                var cipher = new GcmBlockCipher(new AesEngine());
                var cipherParameters = new AeadParameters(
                                    new KeyParameter(key),
                                    128,
                                    iv);

                cipher.Init(false, cipherParameters);

                var temp = new ReadOnlySpan<byte>(encrypted);
                var temp2 = new ReadOnlySpan<byte>(tag);
                var position = 0;

                // A 100-byte ciphertext with a 16-byte tag gives a 116-byte buffer.
                var cipherText = new byte[temp.Length + temp2.Length];

                temp.CopyTo(new Span<byte>(cipherText).Slice(position, temp.Length));
                position += temp.Length;

                temp2.CopyTo(new Span<byte>(cipherText).Slice(position, temp2.Length));
                position += temp2.Length;

                // In decrypt mode GetOutputSize subtracts the tag, so 116 input bytes give a
                // 100-byte output buffer.
                var length = cipher.GetOutputSize(cipherText.Length);
                outBuffer = new byte[length];

                var len = cipher.ProcessBytes(cipherText, 0, cipherText.Length, outBuffer, 0);
                cipher.DoFinal(outBuffer, len);
            }
            catch (Exception e)
            {
                throw new LicenseParserException("Decryption error.", e);
            }

            return outBuffer;
        }

        /// <summary>
        /// Expects three base64 parts "ciphertext.iv.tag". Null or any other part count throws
        /// before decoding.
        /// </summary>
        private static byte[] Decrypt(byte[] key, string? data)
        {
            string[] parts = data?.Split('.') ?? [];

            if (parts.Length != 3)
            {
                throw new LicenseParserException("Incorrect encrypted text format!");
            }

            var cipherText = Convert.FromBase64String(parts[0]);
            var iv = Convert.FromBase64String(parts[1]);
            var tag = Convert.FromBase64String(parts[2]);

            return AesGcmDecrypt(cipherText, key, iv, tag);
        }

        /// <summary>
        /// A missing developerMode key throws rather than defaulting to false.
        /// </summary>
        public bool? IsDeveloperMode()
        {
            if (obj == null || !obj.ContainsKey("developerMode"))
            {
                throw new LicenseParserException("No developer mode tag in license!");
            }

            return obj.GetValue("developerMode")?.ToObject<bool>();
        }

        /// <summary>
        /// Returns an empty array, never null, when obj is unset or directions is missing or not an
        /// array.
        /// </summary>
        public JArray GetDirections()
        {
            return (obj?["directions"] as JArray) ?? new JArray();
        }

        /// <summary>
        /// Reads only the first product's type, whereas GetFormatLicenseText searches every product
        /// for the current tool.
        /// </summary>
        public LicenseProductType? GetLicenseProduct()
        {
            if (obj == null || !obj.ContainsKey("products") || obj["products"]?.ToArray().Length == 0)
            {
                throw new LicenseParserException("No products in license!");
            }

            var arr = obj["products"];
            return arr?.ToArray()[0]["type"]?.ToObject<LicenseProductType>();
        }

        /// <summary>
        /// Returns null for an unset or empty payload. Returns a one-line message for a license
        /// that has not started or has expired. Otherwise it returns the full multi-line report.
        /// </summary>
        public string GetFormatLicenseText()
        {
            string licenseTextView = string.Empty;

            if (obj == null || obj.Count == 0)
            {
                return null!;
            }

            // Check license veracity
            DateTime startDate = default, expiryDate = default;
            CultureInfo culture = CultureInfo.InvariantCulture;

            // Dates are day first, then month, then a four-digit year, with one- or two-digit day
            // and month. Any other shape throws FormatException.
            if (obj.ContainsKey("start"))
            {
                startDate = DateTime.ParseExact(obj["start"]?.ToString() ?? "", "d/M/yyyy", culture);
            }

            if (obj.ContainsKey("expiry"))
            {
                expiryDate = DateTime.ParseExact(obj["expiry"]?.ToString() ?? "", "d/M/yyyy", culture);
            }
            // The month name is always English regardless of the machine's culture.
            var startMonth = startDate.ToString("MMMM", new CultureInfo("en-US"));

            // A missing start stays at DateTime's minimum, so it never counts as future. A missing
            // expiry also stays at the minimum, so the expired message is returned. Expiry parses
            // to midnight local time, so the license reads as expired from the start of that day.
            if (startDate > DateTime.Now)
            {
                licenseTextView += $"{CHY_REG_CODE_PRODUCT_LICENSE_START_DATE} {startDate.Day} {startMonth} {startDate.Year}";
                return licenseTextView;
            }

            if (expiryDate < DateTime.Now)
            {
                licenseTextView += CHY_REG_CODE_PRODUCT_LICENSE_EXPIRED;
                return licenseTextView;
            }

            // We know that license is valid here

            if (!obj.ContainsKey("products") || obj["products"]?.ToArray().Length == 0)
            {
                throw new LicenseParserException("No products in license!");
            }

            LicenseProductType? productType = LicenseProductType.Unknown;
            // productType is changed only by a product whose type equals GetCurrentToolType. If
            // none match, it stays Unknown and the next branch throws.
            var productEdition = GetProductTypeAndEdition(obj["products"]!, ref productType);

            if (productType == LicenseProductType.Unknown)
            {
                licenseTextView = string.Format(LICENSE_INVALID_PRODUCT_FORMAT, THIS_PRODUCT, SUPPORT_MAIL);
                throw new LicenseParserExceptionLICENSE_INVALID_PRODUCT(licenseTextView);
            }

            if (!obj.ContainsKey("contact") || !obj.ContainsKey("company") || !obj.ContainsKey("country"))
            {
                throw new LicenseParserException("There is no client information in license!");
            }

            // Missing client fields throw just above, so all three values are present here.
            var licensedToStr = $"{obj["company"]} - {obj["country"]} (contact {obj["contact"]})";
            licenseTextView += GetLicenseProductTypeStr(productType) + " is licensed to " + licensedToStr + "\n";

            licenseTextView += "\nLicense Name: " + licensedToStr;
            licenseTextView += "\nType of License: " + GetLicenseProductEditionStr(productEdition).ToUpper();

            // Single-project editions also append " PROJECT" to the Type of License line just
            // written.
            licenseTextView = GetNumberOfMigrationProjects(productEdition, licenseTextView);

            if (!obj.ContainsKey("requests"))
            {
                throw new LicenseParserException("No requests count in license!");
            }
            licenseTextView += "\nRequests number: " + obj["requests"]?.ToString();

            licenseTextView += "\nSupport: Production Support Included";

            licenseTextView += "\nPeriod of Validity: Valid from ";
            // The validity period reads as English month name, day, then year, for example "June
            // 1, 2030".
            licenseTextView = licenseTextView + startMonth + " " + startDate.Day.ToString() + ", " + startDate.Year.ToString();
            licenseTextView += " until ";
            var expiryMonth = expiryDate.ToString("MMMM", new CultureInfo("en-US"));
            licenseTextView = licenseTextView + expiryMonth + " " + expiryDate.Day.ToString() + ", " + expiryDate.Year.ToString() + "\n";

            if (!obj.ContainsKey("directions"))
            {
                throw new LicenseParserException("There is no direction block in license.");
            }
            licenseTextView += "\nAllowed directions:";

            var counter = 0;
            var directions = obj["directions"];
            // counter holds how many directions were rendered. At five or more, the restrictions
            // section is left out.
            licenseTextView = GetAllowedDirections(directions, licenseTextView, ref counter);

            if (counter >= 5)
            {
                return licenseTextView;
            }

            licenseTextView += "\n";
            licenseTextView = GetRestrictions(directions, licenseTextView);

            return licenseTextView;
        }

        /// <summary>
        /// Entries lacking type, version or edition are skipped. If several entries match the
        /// current tool, the last one's edition wins. A non-object entry throws
        /// InvalidCastException from Cast.
        /// </summary>
        private static LicenseProductEdition? GetProductTypeAndEdition(JToken products, ref LicenseProductType? productType)
        {
            LicenseProductEdition? productEdition = LicenseProductEdition.Unknown;

            if (products != null)
            {
                foreach (JObject product in products.ToArray().Cast<JObject>())
                {
                    if (product.ContainsKey("type") && product.ContainsKey("version") && product.ContainsKey("edition"))
                    {
                        var currentType = product["type"]?.ToObject<LicenseProductType>();
                        if (currentType == GetCurrentToolType())
                        {
                            productType = currentType;
                            var productVersion = product["version"]?.ToObject<int>();
                            productEdition = product["edition"]?.ToObject<LicenseProductEdition>();
                        }
                    }
                }
            }

            return productEdition;
        }

        /// <summary>
        /// Unlimited, Demo and Unknown editions, or null, add nothing to the text.
        /// </summary>
        private static string GetNumberOfMigrationProjects(LicenseProductEdition? productEdition, string licenseTextView)
        {
            if (productEdition is LicenseProductEdition.Free or
                LicenseProductEdition.Basic or
                LicenseProductEdition.Standard or
                LicenseProductEdition.Professional or
                LicenseProductEdition.Enterprise or
                LicenseProductEdition.Ultimate)
            {
                licenseTextView += " PROJECT";
                licenseTextView += "\nNumber of Migration Projects: One (1)";
            }
            else if (productEdition is LicenseProductEdition.ISV or
                     LicenseProductEdition.Corporate)
            {
                licenseTextView += "\nNumber of Migration Projects: Multiple";
            }

            return licenseTextView;
        }

        /// <summary>
        /// The limit is checked before each entry. With 8 entries, the loop stops at the sixth and
        /// appends "and 3 more...". Entries whose codes DirectionsManager does not resolve are
        /// still counted in that total but are not listed and do not raise counter.
        /// </summary>
        private static string GetAllowedDirections(JToken? directions, string licenseTextView, ref int counter)
        {
            if (directions != null)
            {
                foreach (JObject direction in directions.ToArray().Cast<JObject>())
                {
                    if (counter >= 5)
                    {
                        licenseTextView += "\n\nand " + (directions.Children().Count() - 5).ToString() + " more...";
                        return licenseTextView;
                    }

                    if (!direction.ContainsKey("source") ||
                        !direction.ContainsKey("target"))
                    {
                        throw new LicenseParserException("There are no obligatory attributes in direction block!");
                    }

                    var directionSource = DirectionsManager.GetDirectionByCode(direction["source"]?.ToObject<int>()!);
                    var directionTarget = DirectionsManager.GetDirectionByCode(direction["target"]?.ToObject<int>()!);
                    if (directionSource != null && directionTarget != null)
                    {
                        licenseTextView += $"\n{directionSource.VisibleName} to {directionTarget.VisibleName}";
                        counter++;
                    }
                }
            }

            return licenseTextView;
        }

        /// <summary>
        /// Unlike the allowed list, this list has no cap. A permissions block is required only for
        /// directions whose codes resolve.
        /// </summary>
        private static string GetRestrictions(JToken? directions, string licenseTextView)
        {
            licenseTextView += "\nRestrictions for the following migration directions:";

            if (directions == null)
            {
                return licenseTextView;
            }

            foreach (JObject direction in directions.ToArray().Cast<JObject>())
            {
                var directionSource = DirectionsManager.GetDirectionByCode(direction["source"]?.ToObject<int>()!);
                var directionTarget = DirectionsManager.GetDirectionByCode(direction["target"]?.ToObject<int>()!);
                if (directionSource != null && directionTarget != null)
                {
                    licenseTextView += $"\n{directionSource.VisibleName} to {directionTarget.VisibleName}";

                    if (!direction.ContainsKey("permissions"))
                    {
                        throw new LicenseParserException("There is no permissions block in license.");
                    }
                    licenseTextView = GetRestrictionStrView(direction["permissions"], licenseTextView);
                }
            }

            return licenseTextView;
        }

        /// <summary>
        /// Each permission entry must have all five keys or the method throws. Only entries with
        /// selected true produce a tab-separated line.
        /// </summary>
        private static string GetRestrictionStrView(JToken? root, string licenseTextView)
        {
            if (root == null)
            {
                return licenseTextView;
            }

            foreach (JObject permission in root.ToArray().Cast<JObject>())
            {
                if (!permission.ContainsKey("type") ||
                    !permission.ContainsKey("size") ||
                    !permission.ContainsKey("totalSize") ||
                    !permission.ContainsKey("count") ||
                    !permission.ContainsKey("selected"))
                {
                    throw new LicenseParserException("There are no obligatory attributes in permission's block.");
                }

                bool? selected = permission["selected"]?.ToObject<bool>();

                if (selected != null && (bool)selected)
                {
                    var line = "\n";

                    var type = permission["type"]?.ToString();
                    line += $"\t{type}:";

                    line += "\tObjects count: ";
                    line += permission["count"]?.ToObject<long>();

                    line += "\tObjects total size: ";
                    // Only type "Table" is shown in byte units via GetSizeLimitMsg; every other
                    // type is shown as a count of lines.
                    if (type?.CompareTo("Table") == 0)
                    {
                        line += GetSizeLimitMsg(permission["totalSize"]?.ToObject<long>());
                    }
                    else
                    {
                        line += permission["totalSize"]?.ToObject<long>();
                        line += " lines";
                    }

                    line += "\tObject size: ";
                    if (type?.CompareTo("Table") == 0)
                    {
                        line += GetSizeLimitMsg(permission["size"]?.ToObject<long>());
                    }
                    else
                    {
                        line += permission["size"]?.ToObject<long>();
                        line += " lines";
                    }

                    licenseTextView += line;
                }
            }

            return licenseTextView;
        }

        /// <summary>
        /// Divides by 1024 while the value divides exactly and adds the matching suffix. For
        /// example, 3145728 becomes 3 with order 2, giving "3 MB". 1536 does not divide evenly, so
        /// it prints "1536". 0 skips the loop and prints "0".
        /// </summary>
        private static string GetSizeLimitMsg(long? sizeInBytes)
        {
            string[] sizeSuffixes = { "", "KB", "MB", "GB", "TB", "EB", "ZB", "YB" };

            int order = 0;
            if (sizeInBytes != 0)
            {
                while ((sizeInBytes % 1024) == 0)
                {
                    order++;
                    sizeInBytes = sizeInBytes / 1024;
                }
            }

            string responseMsg = null!;
            // Appending to the null string yields the number's text, or an empty string when
            // sizeInBytes is null.
            responseMsg += sizeInBytes;
            if (order != 0)
            {
                responseMsg = responseMsg + " " + sizeSuffixes[order];
            }

            return responseMsg;
        }

        /// <summary>
        /// Maps a product type to its display name; null gives an empty string.
        /// </summary>
        private static string GetLicenseProductTypeStr(LicenseProductType? type)
        {
            if (type != null)
            {
                return type switch
                {
                    LicenseProductType.Convertum => "Convertum",
                    LicenseProductType.BrivotraSQLWaysToolkit => "Brivotra SQLWays Toolkit",
                    LicenseProductType.BrivotraToolkit => "Brivotra Toolkit",
                    LicenseProductType.BrivotraToolkitLinux => "Brivotra Toolkit Linux",
                    LicenseProductType.ConvertumLinux => "Convertum Linux",
                    LicenseProductType.ExpressConverter => "Express Converter",
                    LicenseProductType.Assessment => "Assessment",
                    LicenseProductType.Unknown => "Unknown",
                    _ => ""
                };
            }

            return "";
        }

        private static string GetLicenseProductEditionStr(LicenseProductEdition? edition)
        {
            if (edition != null)
            {
                return edition switch
                {
                    LicenseProductEdition.Standard => "Standard",
                    LicenseProductEdition.Professional => "Professional",
                    LicenseProductEdition.Enterprise => "Enterprise",
                    LicenseProductEdition.Corporate => "Corporate",
                    LicenseProductEdition.Ultimate => "Ultimate",
                    LicenseProductEdition.ISV => "ISV",
                    LicenseProductEdition.Unlimited => "Unlimited",
                    LicenseProductEdition.Demo => "Demo",
                    LicenseProductEdition.Free => "Free",
                    LicenseProductEdition.Basic => "Basic",
                    LicenseProductEdition.Unknown => "Unknown",
                    _ => ""
                };
            }

            return "";
        }

        /// <summary>
        /// Fixed product type that GetProductTypeAndEdition matches license products against.
        /// </summary>
        private static LicenseProductType GetCurrentToolType()
        {
            return LicenseProductType.BrivotraToolkit;
        }
    }
}
