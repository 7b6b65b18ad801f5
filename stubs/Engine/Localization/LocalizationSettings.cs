// Stand-in for Unity Localization's settings, locales and string database (not Unity's code): string tables are read from JSON files "<Table>_<locale>.json" (a flat object of key to text) under Data/Localization; a missing file or key is a missing entry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public struct LocaleIdentifier
    {
        [SerializeField] private string m_Code;
        public LocaleIdentifier(string code) { m_Code = code ?? ""; }
        public string Code => m_Code ?? "";
        public static bool operator ==(LocaleIdentifier a, LocaleIdentifier b) => string.Equals(a.Code, b.Code, StringComparison.OrdinalIgnoreCase);
        public static bool operator !=(LocaleIdentifier a, LocaleIdentifier b) => !(a == b);
        public override bool Equals(object obj) => obj is LocaleIdentifier o && this == o;
        public override int GetHashCode() => Code.ToLowerInvariant().GetHashCode();
        public override string ToString() => Code;
    }

    public class Locale : ScriptableObject
    {
        [SerializeField] private LocaleIdentifier m_Identifier;
        public LocaleIdentifier Identifier { get => m_Identifier; set => m_Identifier = value; }
        public static Locale CreateLocale(string code)
        {
            var l = CreateInstance<Locale>();
            l.Identifier = new LocaleIdentifier(code);
            l.name = code;
            return l;
        }
        public override string ToString() => Identifier.Code;
    }
}

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider
    {
        List<Locale> m_Locales;
        internal void Clear() => m_Locales = null;
        /// <summary>The locales that have at least one table file; read once on first use.</summary>
        public List<Locale> Locales
        {
            get
            {
                if (m_Locales == null)
                {
                    m_Locales = new List<Locale>();
                    foreach (var code in LocalizedStringDatabase.TableFiles().Select(f => f.locale).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(c => c, StringComparer.Ordinal))
                        m_Locales.Add(Locale.CreateLocale(code));
                }
                return m_Locales;
            }
        }
    }

    public class LocalizationSettings : ScriptableObject
    {
        static readonly LocalesProvider s_Locales = new LocalesProvider();
        static readonly LocalizedStringDatabase s_StringDatabase = new LocalizedStringDatabase();
        static Locale s_Selected;

        /// <summary>EngineLoop.Reset destroys the locale and table assets: they are read again after it, as at a fresh start.</summary>
        static LocalizationSettings() { EngineLoop.Resetting += () => { s_Locales.Clear(); s_StringDatabase.Clear(); s_Selected = null; }; }

        /// <summary>Folder of the table files; by default Data/Localization under the application's data path.</summary>
        public static string TablesFolder { get; set; } = Path.Combine(Application.dataPath, "Data", "Localization");

        public static LocalesProvider AvailableLocales => s_Locales;
        public static LocalizedStringDatabase StringDatabase => s_StringDatabase;
        public static event Action<Locale> SelectedLocaleChanged;

        /// <summary>The selected locale; until one is set, the first available one.</summary>
        public static Locale SelectedLocale
        {
            // The first-use fallback takes the alphabetically first locale that has a table file;
            // Unity's startup locale selectors (command line, system language, player prefs) are
            // not consulted here.
            get => s_Selected != null ? s_Selected : s_Selected = s_Locales.Locales.FirstOrDefault();
            set
            {
                if (s_Selected == value) return;
                s_Selected = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }
    }

    public struct TableEntryResult
    {
        public TableEntryResult(StringTableEntry entry, StringTable table) { Entry = entry; Table = table; }
        public StringTableEntry Entry { get; }
        public StringTable Table { get; }
    }

    public class LocalizedStringDatabase
    {
        readonly Dictionary<string, StringTable> m_Tables = new Dictionary<string, StringTable>(StringComparer.OrdinalIgnoreCase);
        internal void Clear() => m_Tables.Clear();

        internal static IEnumerable<(string table, string locale, string file)> TableFiles()
        {
            string dir = LocalizationSettings.TablesFolder;
            if (!Directory.Exists(dir)) yield break;
            foreach (var f in Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal))
            {
                string n = Path.GetFileNameWithoutExtension(f);
                int us = n.LastIndexOf('_');
                if (us <= 0 || us == n.Length - 1) continue;
                yield return (n.Substring(0, us), n.Substring(us + 1), f);
            }
        }

        /// <summary>The table in the locale (the selected one if null), read from its file on first use; null if there is no file.</summary>
        public StringTable GetTable(string tableReference, Locale locale = null)
        {
            if (locale == null) locale = LocalizationSettings.SelectedLocale;
            if (locale == null || string.IsNullOrEmpty(tableReference)) return null;
            string key = tableReference + "_" + locale.Identifier.Code;
            if (m_Tables.TryGetValue(key, out var t)) return t;
            string file = Path.Combine(LocalizationSettings.TablesFolder, key + ".json");
            if (File.Exists(file))
            {
                t = ScriptableObject.CreateInstance<StringTable>();
                t.TableCollectionName = tableReference;
                t.LocaleIdentifier = locale.Identifier;
                t.name = key;
                using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                    foreach (var p in doc.RootElement.EnumerateObject())
                        t.AddEntry(p.Name, p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText());
            }
            m_Tables[key] = t;
            return t;
        }

        /// <summary>Entry is null when the table or the key is missing.</summary>
        public TableEntryResult GetTableEntry(string tableReference, string tableEntryReference, Locale locale = null)
        {
            var table = GetTable(tableReference, locale);
            return new TableEntryResult(table?.GetEntry(tableEntryReference), table);
        }

        public string GetLocalizedString(string tableReference, string tableEntryReference, Locale locale = null)
        {
            var entry = GetTableEntry(tableReference, tableEntryReference, locale).Entry;
            return entry != null ? entry.GetLocalizedString() : "No translation found for '" + tableEntryReference + "' in " + tableReference;
        }
    }
}

namespace UnityEngine.Localization.Tables
{
    public class StringTableEntry
    {
        internal StringTableEntry(StringTable table, string key, string value) { Table = table; Key = key; Value = value; }
        public StringTable Table { get; }
        public string Key { get; }
        public string Value { get; set; }
        public string LocalizedValue => Value;
        /// <summary>
        /// Returns the stored text as it is; Unity's entry runs Smart Format on smart entries,
        /// which this stub never does.
        /// </summary>
        public string GetLocalizedString() => Value;
    }

    public class StringTable : ScriptableObject
    {
        readonly Dictionary<string, StringTableEntry> m_Entries = new Dictionary<string, StringTableEntry>();
        public string TableCollectionName { get; set; }
        public LocaleIdentifier LocaleIdentifier { get; set; }
        public StringTableEntry GetEntry(string key) => key != null && m_Entries.TryGetValue(key, out var e) ? e : null;
        public StringTableEntry AddEntry(string key, string localized)
        {
            var e = new StringTableEntry(this, key, localized);
            m_Entries[key] = e;
            return e;
        }
    }
}
