// Stand-in for Mono.Android (the phone's OS): Android.Net.Uri, with its query parameters decoded.
namespace Android.Net
{
    public class Uri
    {
        private readonly string uriString;

        private Uri(string uriString)
        {
            this.uriString = uriString;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        /// <summary>
        /// Android throws for a null key or an opaque URI such as mailto:x?a=1; this stub checks
        /// neither.
        /// </summary>
        public string GetQueryParameter(string key)
        {
            var start = this.uriString.IndexOf('?');
            if (start < 0)
            {
                return null;
            }

            var query = this.uriString.Substring(start + 1).Split('#')[0];
            foreach (var pair in query.Split('&'))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                if (Decode(parts[0]) == key)
                {
                    return parts.Length > 1 ? Decode(parts[1]) : string.Empty;
                }
            }

            return null;
        }

        public override string ToString()
        {
            return this.uriString;
        }

        private static string Decode(string value)
        {
            return System.Uri.UnescapeDataString(value.Replace('+', ' '));
        }
    }
}
