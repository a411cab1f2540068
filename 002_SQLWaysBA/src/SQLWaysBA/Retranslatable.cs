/*
 * A base class for objects that cache localized strings by name. InitTranslation fills an entry
 * from LocalizationManager, using the current UI culture when no language is given, and
 * GetTranslation reads the cache back, returning "" for unknown names.
 */
using System.Collections.Generic;
using System.Globalization;

namespace SQLWaysBA
{
    public class Retranslatable: PropertyNotifyBase
    {
        Dictionary<string, string> texts;

        public Retranslatable()
        {
            texts = new Dictionary<string, string>();
        }

        protected virtual void InitStrings()
        {
            texts.Clear();
        }


        protected void InitTranslation(string textName, string lang = "")
        {
            if (lang == "")
            {
                lang = CultureInfo.CurrentUICulture.Name;
            }
            // The indexer overwrites any existing entry, so calling this again with another
            // language refreshes the cached text.
            texts[textName] = LocalizationManager.Instance.GetLocalizedText(textName, lang);
        }

        protected string GetTranslation(string textName)
        {
            string translation;
            if (texts.TryGetValue(textName, out translation))
            {
                return translation;
            }
            return "";
        }
    }
}
