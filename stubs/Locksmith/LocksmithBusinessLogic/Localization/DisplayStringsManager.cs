// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.Localization), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace LocksmithBusinessLogic.Localization
{
    /// <summary>
    /// Display strings (lower-case key to text) from the data files DisplayStrings-&lt;locale&gt;.json
    /// embedded in this assembly (a dash, not a dot: MSBuild would move "X.en.json" into a satellite
    /// assembly). Only English ships; any other locale falls back to it.
    /// </summary>
    public class DisplayStringsManager : IDisplayStringsManager
    {
        private const string DefaultLocale = "en";

        private static readonly Dictionary<string, Dictionary<string, string>> Loaded =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public Dictionary<string, string> Get(string locale)
        {
            var candidates = new List<string>();
            if (!string.IsNullOrWhiteSpace(locale))
            {
                // "en-US" or "en_US" → "en-us", then "en".
                var normalized = locale.Trim().Replace('_', '-').ToLowerInvariant();
                candidates.Add(normalized);
                candidates.Add(normalized.Split('-')[0]);
            }

            candidates.Add(DefaultLocale);
            foreach (var candidate in candidates)
            {
                var strings = Load(candidate);
                if (strings != null)
                {
                    // A copy, so that callers cannot change the shared table.
                    return new Dictionary<string, string>(strings, StringComparer.OrdinalIgnoreCase);
                }
            }

            throw new InvalidOperationException("The English display strings are not embedded in " + typeof(DisplayStringsManager).Assembly.GetName().Name + ".");
        }

        private static Dictionary<string, string> Load(string locale)
        {
            lock (Loaded)
            {
                Dictionary<string, string> strings;
                if (Loaded.TryGetValue(locale, out strings))
                {
                    return strings;
                }

                var assembly = typeof(DisplayStringsManager).Assembly;
                var suffix = "LocksmithBusinessLogic.DisplayStrings-" + locale + ".json";
                var name = assembly.GetManifestResourceNames()
                    .FirstOrDefault(n => n.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
                if (name != null)
                {
                    using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
                    {
                        var data = JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd());
                        strings = data.ToDictionary(e => e.Key.ToLowerInvariant(), e => e.Value, StringComparer.OrdinalIgnoreCase);
                    }
                }

                Loaded[locale] = strings;
                return strings;
            }
        }
    }
}
