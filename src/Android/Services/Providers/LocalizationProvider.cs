/*
 * Loads Strings.xml from the assets once, in the constructor, into a name-to-text dictionary that
 * GetString reads.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using RalriBex.Vr.Services.Interfaces;

namespace RalriBex.Vr.Android.Services.Providers
{
    /// <summary>
    /// Serves the texts of the app's Strings.xml asset, read once.
    /// </summary>
    public class LocalizationProvider : ILocalizationProvider
    {
        private readonly Dictionary<string, string> strings;

        public LocalizationProvider(Context context)
        {
            using (var stream = context.Assets.Open("Strings.xml", Access.Streaming))
            {
                // Each <string name="..."> child of the root becomes one entry. A duplicate name,
                // or an element without a name attribute (a null key), makes ToDictionary throw.
                this.strings = XDocument.Load(stream).Root.Elements("string")
                    .ToDictionary(x => (string)x.Attribute("name"), x => x.Value);
            }
        }

        public string GetString(string key)
        {
            // A key not in the file throws KeyNotFoundException.
            return this.strings[key];
        }
    }
}
