/*
 * Holds one key/value pair and formats it as key=value, encoding the value according to the key.
 */
using System.Net;

namespace FolderMonitor.Engine.Infrastructure.WebService
{
    internal struct ServiceParameter
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public ServiceParameter(string key, string value) : this()
        {
            Key = key;
            Value = value;
        }

        private bool NeedsUrlEncode
        {
            get { return Key == "uid"; }
        }

        private bool NeedsDataEscape
        {
            get { return Key == "filename" || Key == "display_text" || Key == "login_or_email" || Key == "password"; }
        }

        /// <summary>
        /// Keys match exactly and case-sensitively. With the value "a b", the key "uid" gives
        /// "a+b", the escaped keys give "a%20b", and any other key keeps "a b".
        /// </summary>
        private string EncodedValue()
        {
            if (NeedsUrlEncode)
                return WebUtility.UrlEncode(Value);
            if (NeedsDataEscape)
                return System.Uri.EscapeDataString(Value);
            return Value;
        }

        public override string ToString()
        {
            return string.Format("{0}={1}", Key, EncodedValue());
        }
    }
}
