/*
 * Turns a download or upload command line into one custom-scheme URL and collects the remaining
 * "--" options as key="value" strings. It also extracts "--" keyed pairs from a query string and
 * unescapes their values into the same key="value" form. Both paths put a backslash before each
 * double quote inside a value, so the result stays one quoted token.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace launcher.Mac.helper
{
    public static class CMDLineExtension
    {
        /// <summary>
        /// Matches "--name=value" pairs introduced by ?, | or &amp;; the value stops before the
        /// next ?, |, ^ or &amp;, and an empty value does not match.
        /// </summary>
        private static readonly Regex CMDLikeParameterRegex = new Regex(@"[?|&](\-\-[\w\.]+)=([^?|^&]+)");
        
        /// <summary>
        /// Only a first argument of exactly "download" or "upload" is converted; any other command
        /// returns args unchanged and adds nothing to preservedcmdargs.
        /// </summary>
        public static String[] ParseConnect8CMDLine(this IList<string> preservedcmdargs, String[] args)
        {
            if ((args == null) || (args.Length == 0))
            {
                return args;
            }

            var command = 
                !String.IsNullOrEmpty(args[0]) ? args[0].Trim() : "";

            string path2open = null;

            if ((command != null) && (command.Equals("download")))
            {
                path2open = "welmezo://sellyconnect/download8/?SMC=ON";
            } 
            else if ((command != null) && (command.Equals("upload")))
            {
                path2open = "welmezo://sellyconnect/upload8/?SMC=ON";
            }
            
            if (path2open == null)
            {
                return args;
            }

            // Index 0 is the command, so options start at 1; entries that are null, blank or not
            // starting with "--" are skipped.
            for (int idx = 1; idx < args.Length; idx++)
            {
                if ((args[idx] != null) && (args[idx].Trim().Length > 0) &&
                    (args[idx].TrimStart(' ').StartsWith("--")))
                {
                    if (args[idx].TrimStart(' ').ToLower().StartsWith("--environment:"))
                    {                        
                        // The environment option becomes a DENV query parameter on the URL instead
                        // of a preserved argument; the prefix test ignores case, but the value
                        // keeps its case.
                        path2open += "&DENV=" + args[idx].TrimStart(' ').Substring("--environment:".Length);
                    } 
                    else if (!args[idx].Contains(":"))
                    {
                        // An option without a colon is kept verbatim, for example "--verbose".
                        preservedcmdargs.Add(args[idx]);
                    }
                    else
                    {
                        // Splits at the first colon: " --name:a\"b" yields key "--name" and value
                        // a"b, which is stored as --name="a\"b".
                        var cmdkey = args[idx].TrimStart(' ');
                        var cmdprm = cmdkey.Substring(0, cmdkey.IndexOf(":"));
                        var cmdtrm = cmdkey.Substring(cmdprm.Length + 1);
                        preservedcmdargs.Add(cmdprm.Trim() + "=\"" + cmdtrm.Replace("\"", "\\\"") + "\"");
                    }                    
                }
            }

            // On success the caller gets just the URL; the options reach it only through
            // preservedcmdargs.
            return new String[] {path2open};
        }

        /// <summary>
        /// Appends to the caller's list and returns that same list. Keys without a "--" prefix and
        /// pairs with an empty value are skipped.
        /// </summary>
        public static IList<string> FilterAndUnescapeCMDLikeGETParams(this string query, IList<String> filtered)
        {            
            var cmdkwargs = query.ParseCMDLikeQueryString();
            foreach (string key in cmdkwargs.Keys)
            {
                string val;
                if ((!String.IsNullOrEmpty(key)) && (key.TrimStart(' ').StartsWith("--")) &&
                    (cmdkwargs.TryGetValue(key, out val)) && (!String.IsNullOrEmpty(val)))
                {
                    // Plus signs become %20 before unescaping, so "?--title=a+b%21" adds
                    // --title="a b!".
                    filtered.Add(key.Trim() + "=\"" +
                        Uri.UnescapeDataString(val.Replace("+", "%20")).Replace("\"", "\\\"") + "\"");
                }
            }
            return filtered;
        }

        /// <summary>
        /// A repeated key keeps its last value, because later matches overwrite earlier ones.
        /// </summary>
        public static IDictionary<string,string> ParseCMDLikeQueryString(this string query)
        {
            Match m = CMDLikeParameterRegex.Match(query);
            var dict = new Dictionary<string, string>();
            while (m.Success)
            {
                dict[m.Groups[1].Value] = m.Groups[2].Value;
                m = m.NextMatch();
            }
            return dict;
        }
    }
}
