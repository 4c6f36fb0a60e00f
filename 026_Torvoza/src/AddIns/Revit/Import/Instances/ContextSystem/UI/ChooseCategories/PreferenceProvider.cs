/*
 * Stores the chosen system component category names as one comma-separated string under a fixed
 * registry key, and splits that string back into names when reading.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Registry;
using Infrastructure.Extensions;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseCategories
{
    public class PreferenceProvider
    {
        private readonly Registry.Key registryKey;

        public PreferenceProvider()
        {
            this.registryKey = Registry.Key.SystemComponentCategories;
        }

        public IEnumerable<string> GetPreferenceSystemComponentCategories()
        {
            var preferences = Registry.ReadString(registryKey);
            // Empty pieces are dropped, so an empty stored value yields no names, and "A,,B"
            // yields two.
            return preferences.Split(new []{','}).Where(x=>x!=string.Empty).IgnoreNulls();
        }

        public bool PersistPreferenceSystemComponentCategories(IEnumerable<string> categoryNames)
        {
            // DefaultIfEmpty lets Aggregate handle an empty selection by storing an empty string;
            // if the registry write throws, the method returns false instead.
            var concat= categoryNames.DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ',' + next);
            try
            {
                Registry.WriteString(registryKey, concat);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
