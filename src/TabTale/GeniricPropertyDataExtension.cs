/*
 * Decodes an item's property string from the item configuration, "key=value" pairs joined by ";"
 * (for example "person=tallenor;version=1;basicType=Basic;colorType=Default;lockDefault=0;
 * tag=sport_ballet;scene=Dress"). Missing keys read as empty strings or 0.
 */
using System.Collections.Generic;

namespace TabTale
{
    public class GeniricPropertyDataExtension
    {
        public string person;
        public int version;
        public string basicType;
        public string colorType;
        public int lockDefault;
        public string tag;
        public string scene;

        public GeniricPropertyDataExtension(string pProperty)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            // A null property string is read as empty, which leaves every field at its empty or 0
            // default.
            foreach (string pair in (pProperty ?? string.Empty).Split(';'))
            {
                int equals = pair.IndexOf('=');
                // Pairs with no '=' or an empty key such as "=x" are skipped. The split is at the
                // first '=', keys and values are trimmed, and a repeated key keeps its last value.
                if (equals > 0)
                    values[pair.Substring(0, equals).Trim()] = pair.Substring(equals + 1).Trim();
            }
            person = Read(values, "person");
            // A missing or non-numeric value leaves 0, because TryParse writes 0 on failure.
            int.TryParse(Read(values, "version"), out version);
            basicType = Read(values, "basicType");
            colorType = Read(values, "colorType");
            int.TryParse(Read(values, "lockDefault"), out lockDefault);
            tag = Read(values, "tag");
            scene = Read(values, "scene");
        }

        private static string Read(Dictionary<string, string> pValues, string pKey)
        {
            string value;
            // Lookup is case-sensitive, so "Person=x" does not fill person.
            return pValues.TryGetValue(pKey, out value) ? value : string.Empty;
        }
    }
}
