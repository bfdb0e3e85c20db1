// Stand-in for Simple Localization (Assets.SimpleLocalization.Scripts): LocalizationManager reads
// the localization table Localization.csv from the program's folder and looks keys up in the
// current language.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Assets.SimpleLocalization.Scripts
{
    public static class LocalizationManager
    {
        /// <summary>
        /// The table's file name, read from System.AppContext.BaseDirectory.
        /// </summary>
        const string TableFileName = "Localization.csv";

        /// <summary>
        /// Language name (a header of the table) -> key -> text.
        /// </summary>
        static Dictionary<string, Dictionary<string, string>> dictionary;

        /// <summary>
        /// Languages in the order of the table's columns.
        /// </summary>
        static List<string> languages;

        static string language;

        /// <summary>
        /// The current language, a column header of the table (for example "English"). It starts
        /// as the table's first language. Setting a language the table lacks throws.
        /// </summary>
        public static string Language
        {
            get
            {
                if (dictionary == null)
                {
                    Read();
                }
                return language;
            }
            set
            {
                if (dictionary == null)
                {
                    Read();
                }
                if (!dictionary.ContainsKey(value))
                {
                    throw new KeyNotFoundException("Language not found in " + TableFileName + ": " + value);
                }
                language = value;
            }
        }

        /// <summary>
        /// Reads the table: the first line is "Key,Language1,Language2,...", each other line a key
        /// and its texts. Fields may be quoted with double quotes, a quote inside written twice; a
        /// quoted field may hold commas and line breaks. A missing file gives an empty table.
        /// </summary>
        public static void Read()
        {
            dictionary = new Dictionary<string, Dictionary<string, string>>();
            languages = new List<string>();

            string path = Path.Combine(AppContext.BaseDirectory, TableFileName);
            List<List<string>> rows = File.Exists(path) ? ParseCsv(File.ReadAllText(path)) : new List<List<string>>();

            if (rows.Count > 0)
            {
                List<string> header = rows[0];
                for (int column = 1; column < header.Count; column++)
                {
                    string name = header[column].Trim();
                    languages.Add(name);
                    dictionary[name] = new Dictionary<string, string>();
                }

                for (int row = 1; row < rows.Count; row++)
                {
                    List<string> fields = rows[row];
                    string key = fields[0].Trim();
                    if (key.Length == 0)
                    {
                        continue;
                    }
                    for (int column = 1; column < header.Count && column < fields.Count; column++)
                    {
                        dictionary[languages[column - 1]][key] = fields[column];
                    }
                }
            }

            if (language == null || !dictionary.ContainsKey(language))
            {
                language = languages.Count > 0 ? languages[0] : "English";
            }
        }

        /// <summary>
        /// The key's text in the current language; a key the table lacks, or whose text is empty
        /// in this language, returns the key itself.
        /// </summary>
        public static string Localize(string localizationKey)
        {
            if (dictionary == null)
            {
                Read();
            }

            Dictionary<string, string> texts;
            string text;
            if (localizationKey != null
                && dictionary.TryGetValue(language, out texts)
                && texts.TryGetValue(localizationKey, out text)
                && text.Length > 0)
            {
                return text;
            }
            return localizationKey;
        }

        static List<List<string>> ParseCsv(string content)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            bool lineHasContent = false;

            for (int i = 0; i < content.Length; i++)
            {
                char c = content[i];
                if (quoted)
                {
                    if (c == '"')
                    {
                        if (i + 1 < content.Length && content[i + 1] == '"')
                        {
                            field.Append('"');
                            i++;
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                    lineHasContent = true;
                }
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                    lineHasContent = true;
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < content.Length && content[i + 1] == '\n')
                    {
                        i++;
                    }
                    if (lineHasContent || field.Length > 0)
                    {
                        fields.Add(field.ToString());
                        rows.Add(fields);
                    }
                    fields = new List<string>();
                    field.Clear();
                    lineHasContent = false;
                }
                else
                {
                    field.Append(c);
                    lineHasContent = true;
                }
            }

            if (lineHasContent || field.Length > 0)
            {
                fields.Add(field.ToString());
                rows.Add(fields);
            }
            return rows;
        }
    }
}
