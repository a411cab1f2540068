/*
 * A singleton dictionary of translated UI strings, built from embedded XML resources when the
 * instance is first used. LanguagesSupported.xml lists language names and their files, and each
 * file fills one name-to-translation dictionary. A lookup tries the exact language, then the part
 * before the first hyphen, then "en", and returns "" if all of these miss.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace SQLWaysBA
{
    class LocalizationManager
    {
        /// <summary>
        /// A static readonly initializer creates the instance once, and CLR type initialization
        /// runs that step on a single thread.
        /// </summary>
        static readonly LocalizationManager instance = new LocalizationManager();

        Assembly assembly;
        string defaultLanguage;
        Dictionary<string, Dictionary<string, string>> dictionaries;



        private LocalizationManager()
        {
            defaultLanguage = "en";
            dictionaries = new Dictionary<string, Dictionary<string, string>>();
            // The lists are loaded on first access to Instance and are never reloaded.
            LoadData();
        }

        public static LocalizationManager Instance
        {
            get { return instance; }
        }

        void LoadData()
        {
            try
            {
                assembly = Assembly.GetExecutingAssembly();
                // Each Language element must have both name and file attributes. If one is
                // missing, or a file holds a duplicate key, the exception is caught below and
                // loading stops, while the languages already loaded are kept.
                XmlDocument xmlDoc = AssemblyHelper.LoadXmlFile(FullFileName("LanguagesSupported.xml"));
                foreach (XmlNode langNode in xmlDoc.SelectNodes("Languages/Language"))
                {
                    string lang = langNode.Attributes["name"].Value;
                    string file = langNode.Attributes["file"].Value;
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    // When a language name appears twice, the indexer replaces the earlier
                    // dictionary.
                    dictionaries[lang] = dictionary;
                    LoadLocalizationFile(file, ref dictionary);
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.Message);
                Logger.Log("Error reading assembly resources!");
            }
        }

        void LoadLocalizationFile(string fileName, ref Dictionary<string, string> dictionary)
        {
            XmlDocument xmlDoc = AssemblyHelper.LoadXmlFile(FullFileName(fileName));
            foreach (XmlNode tr in xmlDoc.SelectNodes("Language/Localized"))
            {
                // Add throws on a duplicate textName within one file, which ends LoadData for all
                // of the languages that follow.
                dictionary.Add(tr.Attributes["textName"].Value, tr.Attributes["translation"].Value);
            }
        }

        /// <summary>
        /// For example, with "de-AT" the lookup tries "de-AT", then "de", then "en", and returns ""
        /// if none has the name.
        /// </summary>
        public string GetLocalizedText(string textName, string lang)
        {
            string translation;
            if (TryGetLocalizedText(textName, lang, out translation))
            {
                return translation;
            }
            if (TryGetLocalizedText(textName, GetParentLang(lang), out translation))
            {
                return translation;
            }
            if (TryGetLocalizedText(textName, defaultLanguage, out translation))
            {
                return translation;
            }
            return "";
        }

        bool TryGetLocalizedText(string textName, string lang, out string translation)
        {
            Dictionary<string, string> dictionary;
            string trans;
            if (dictionaries.TryGetValue(lang, out dictionary))
            {
                if (dictionary.TryGetValue(textName, out trans))
                {
                    translation = trans;
                    return true;
                }
            }
            translation = "";
            return false;
        }

        /// <summary>
        /// Only the first hyphen counts: "pt-BR" becomes "pt", "zh-Hant-TW" becomes "zh", and "en"
        /// is returned unchanged.
        /// </summary>
        string GetParentLang(string lang)
        {
            int ind = lang.IndexOf('-');
            if (ind != -1)
            {
                return lang.Substring(0, ind);
            }
            return lang;
        }

        /// <summary>
        /// Builds the manifest resource name under the Resources.Localization folder of the
        /// assembly.
        /// </summary>
        string FullFileName(string file)
        {
            return string.Format("SQLWaysBA.Resources.Localization.{0}", file);
        }
    }
}
