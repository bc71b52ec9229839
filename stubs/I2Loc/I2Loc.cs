// Stand-in for the I2 Localization library: reads the game's language file (Data/Languages.csv beside the
// program: a header "Key,English [en],...", then a term and its texts per line) and translates terms into
// the current language, filling {[Name]} tokens from the registered global parameter sources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic.FileIO;
using UnityEngine;

namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }

    /// <summary>A component that adds itself to the global parameter sources while it is enabled.</summary>
    public class RegisterGlobalParameters : MonoBehaviour, ILocalizationParamsManager
    {
        public virtual void OnEnable()
        {
            if (!LocalizationManager.ParamManagers.Contains(this)) LocalizationManager.ParamManagers.Add(this);
        }

        public virtual string GetParameterValue(string ParamName) => null;
    }

    public static class LocalizationManager
    {
        public static readonly List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();
        static List<(string name, string code)> languages;
        static Dictionary<string, string[]> terms;
        static int current;

        /// <summary>The language file; the host may point it elsewhere before the first translation.</summary>
        public static string SourcePath = Path.Combine(AppContext.BaseDirectory, "Data", "Languages.csv");

        static void EnsureLoaded()
        {
            if (terms != null) return;
            var rows = ParseCsv(File.ReadAllText(SourcePath));
            languages = rows[0].Skip(1).Select(h =>
            {
                var m = Regex.Match(h, @"^(.*?)\s*\[(.*)\]$");
                return m.Success ? (m.Groups[1].Value, m.Groups[2].Value) : (h, "");
            }).ToList();
            terms = rows.Skip(1).Where(r => r.Count > 1).GroupBy(r => r[0]).ToDictionary(g => g.Key, g => g.First().Skip(1).ToArray());
        }

        public static string CurrentLanguage
        {
            get { EnsureLoaded(); return languages[current].name; }
            set { EnsureLoaded(); int i = languages.FindIndex(l => l.name == value); if (i >= 0) current = i; }
        }

        public static string CurrentLanguageCode
        {
            get { EnsureLoaded(); return languages[current].code; }
        }

        public static string GetTranslation(string Term)
        {
            EnsureLoaded();
            if (!terms.TryGetValue(Term, out var texts) || texts.Length <= current || texts[current] == "") return Term;
            return Regex.Replace(texts[current], @"\{\[(\w+)\]\}", m =>
            {
                foreach (var p in ParamManagers)
                {
                    if (p is UnityEngine.Object o && o == null) continue;
                    var v = p.GetParameterValue(m.Groups[1].Value);
                    if (v != null) return v;
                }
                return m.Value;
            });
        }

        static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            using var parser = new TextFieldParser(new StringReader(text)) { HasFieldsEnclosedInQuotes = true, TrimWhiteSpace = false };
            parser.SetDelimiters(",");
            while (!parser.EndOfData) rows.Add(parser.ReadFields().ToList());
            return rows;
        }
    }
}
