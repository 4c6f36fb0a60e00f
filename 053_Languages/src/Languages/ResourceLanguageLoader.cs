/*
 * Looks keys up in the "Language" resources embedded in the assembly that defines ILanguageLoader,
 * in the culture that the provider reports at call time. The ResourceManager is static and shared
 * by all instances. Only the culture source belongs to each instance; it is the current UI culture
 * until SetCultureProvider replaces it.
 */
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Languages
{
    public class ResourceLanguageLoader : ILanguageLoader
    {
        ICultureProvider cultureProvider = new CurrentUICultureProvider();
        static readonly ResourceManager Resources = new ResourceManager("Language", typeof(ILanguageLoader).GetTypeInfo().Assembly);

        public void SetCultureProvider(ICultureProvider newCultureProvider)
        {
            cultureProvider = newCultureProvider;
        }

        ICultureProvider CultureProvider => 
            cultureProvider;

        public bool TryLoad(string name, out string translation)
        {
            try
            {
                // A missing key returns null and counts as a failure; a missing resource
                // set lands in the catch.
                translation = Resources.GetString(name, CultureProvider.GetCulture());
                if (translation == null)
                {
                    // The key is handed back as the translation, so callers that ignore the result
                    // still get text.
                    translation = name;
                    return false;
                }
                return true;
            }
            catch (MissingManifestResourceException)
            {
                translation = name;
                return false;
            }
        }
    }
}
