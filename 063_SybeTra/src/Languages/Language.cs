/*
 * Forwards each lookup under the calling method's name to the same-named public static method of
 * the real Languages.Language type, which Reflection finds by dropping the SybeTra prefix.
 */
using System.Diagnostics;

namespace SybeTra.Languages
{
    public static class Language
    {
        [DebuggerStepThrough]
        public static string GetLang(string name)
        {
            return (string) Reflection.CallStaticMethod(typeof(Language), name);
        }

        [DebuggerStepThrough]
        public static bool TryGetLang(string name, out string languageString)
        {
            return (bool) Reflection.CallStaticMethod(typeof(Language), name, out languageString);
        }

        [DebuggerStepThrough]
        public static string GetLang(string name, params object[] formatParams)
        {
            return (string) Reflection.CallStaticMethod(typeof(Language), name, formatParams);
        }
    }
}
