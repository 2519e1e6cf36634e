// Stand-in for the translation component that SRSReport creates as its CCIObject, not the real
// component, under the names SRSReport uses. In place of the table that the component reads, a
// language's translations come from Translations.<code>.txt beside the application, one
// "text<TAB>translation" a line.
using System;
using System.Collections.Generic;
using System.IO;

namespace sysproreportingservices
{
    public enum ClientServer { ClientServer, Client }

    public interface sysproreportingservices
    {
        ClientServer ClientServer { get; set; }

        void LoadTranslation(string LanguageCode);

        string Translate(string Text);
    }

    public class sysproreportingservicesClass : sysproreportingservices
    {
        private readonly Dictionary<string, string> translations = new Dictionary<string, string>();

        public ClientServer ClientServer { get; set; }

        // A language with no file throws.
        public void LoadTranslation(string LanguageCode)
        {
            foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Translations." + LanguageCode + ".txt")))
            {
                string[] pair = line.Split('\t');
                if (pair.Length == 2)
                    translations[pair[0]] = pair[1];
            }
        }

        // The translation of the whole text, or the text unchanged when there is none.
        public string Translate(string Text)
        {
            string translation;
            return translations.TryGetValue(Text, out translation) ? translation : Text;
        }
    }
}
