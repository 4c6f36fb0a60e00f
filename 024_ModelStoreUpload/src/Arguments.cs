using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace ModelStoreUpload
{
    using System.Collections.Generic;

    /// <summary>
    /// Helper class for parsing the commandline paramenters to a program.
    /// </summary>
    public class Arguments {
        // Variables
        private readonly StringDictionary parameters;
        
        /// <summary>
        /// Instantiates a commandline parser
        /// </summary>
        /// <param name="args">The string array of arguments (Usually args in Main)</param>
        public Arguments(IEnumerable<string> args) {
            parameters = new StringDictionary();
            // Splits off a leading "-", "--" or "/" and one "=" or ":" separator. The limit of 3
            // parts keeps a ':' inside a value, so "--files=C:\m\*.ifc" gives "", "files",
            // "C:\m\*.ifc".
            Regex parameterSplit = new Regex("^-{1,2}|^/|=|:", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            // Strips one optional quote from each end of a value.
            Regex cleanSlashes = new Regex("^['\"]?(.*?)['\"]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            string parameter = null;

            foreach(string argument in args) {
                // Look for new parameters (-,/ or --) and a possible enclosed value (=,:)
                string[] parts = parameterSplit.Split(argument, 3);

                switch(parts.Length) {
                    // Found a value
                    case 1:
                        if (parameter != null) {
                            // The first value wins and a repeated parameter is ignored.
                            // StringDictionary stores keys in lower case, so names match
                            // regardless of case.
                            if (!parameters.ContainsKey(parameter)) {
                                parts[0] = cleanSlashes.Replace(parts[0], "$1");
                                parameters.Add(parameter, parts[0]);
                            }
                            // Only one bare value binds to a pending parameter. A further bare
                            // value, or one with no pending parameter, is dropped.
                            parameter = null;
                        }
                        break;
                    // Found a "simple" parameter (the parameter is the only parameter)
                    case 2:
                        // A pending parameter that got no value becomes the flag "true".
                        if (parameter != null && !parameters.ContainsKey(parameter))
                            parameters.Add(parameter, "true");
                        parameter = parts[1];
                        break;
                        // Found a valued parameter
                    case 3:
                        //Drops out if a default "simple" parameter wasnt defined after a valued parameter
                        if (parameter != null && !parameters.ContainsKey(parameter))
                            parameters.Add(parameter, "true");
                        parameter = parts[1];

                        if (!parameters.ContainsKey(parameter)) {
                            parts[2] = cleanSlashes.Replace(parts[2], "$1");
                            parameters.Add(parameter, parts[2]);
                        }

                        parameter = null;
                        break;
                }
            }

            // Unfinished parameter if left over. Adding it to the definied parameters.
            if (parameter != null) {
                if (!parameters.ContainsKey(parameter))
                    parameters.Add(parameter, "true");
            }
        }

        public string this[string param] {
            get {
                // Returns null for a parameter that was never given.
                return parameters[param];
            }
        }

    }
}
