/*
 * Parses name=value pairs from a Uri's path and query into a dictionary; a repeated name keeps its
 * last value, and values are returned still escaped.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace launcher.Mac.helper
{
    public static class UriExtensions
    {
        /// <summary>
        /// Names are word characters or dots, and a pair with nothing after = is not matched.
        /// </summary>
        private static readonly Regex QueryParameterRegex = new Regex(@"[?|&]([\w\.]+)=([^?|^&]+)");

        public static IDictionary<string,string> ParseQueryString(this Uri uri)
        {
            Match m = QueryParameterRegex.Match(uri.PathAndQuery);
            var dict = new Dictionary<string,string>();
            while (m.Success)
            {
                dict[m.Groups[1].Value] = m.Groups[2].Value;
                m = m.NextMatch();
            }
            return dict;
        }
    }
}
