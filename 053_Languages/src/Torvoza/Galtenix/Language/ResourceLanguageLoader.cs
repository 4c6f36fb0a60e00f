/*
 * Reads translations from the assembly's "Language" resources, using whichever culture provider
 * was last assigned.
 */
namespace Torvoza.Galtenix.Language
{
    using System.Resources;

    public class ResourceLanguageLoader : ILanguageLoader
    {
        /// <summary>
        /// Static, so every instance shares one ResourceManager and its resource cache.
        /// </summary>
        private static readonly ResourceManager Resources = new ResourceManager("Language", typeof(ILanguageLoader).Assembly);

        private ICultureProvider cultureProvider;

        public void SetCultureProvider(ICultureProvider newCultureProvider)
        {
            cultureProvider = newCultureProvider;
        }

        public bool TryLoad(string name, out string translation)
        {
            try
            {
                // With no culture provider a null culture is passed, which ResourceManager treats
                // as the current UI culture.
                translation = Resources.GetString(name, CultureProvider?.GetCulture());
                if (translation == null)
                {
                    translation = name;
                    return false;
                }

                return true;
            }
            catch (MissingManifestResourceException)
            {
                // A missing resource set is treated like a missing key.
                translation = name;
                return false;
            }
        }

        private ICultureProvider CultureProvider => cultureProvider;
    }
}
