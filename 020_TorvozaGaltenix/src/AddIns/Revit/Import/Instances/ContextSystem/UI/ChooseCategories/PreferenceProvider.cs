/*
 * Stores the chosen system component category names in the registry as one comma-separated string
 * and reads them back as a sequence.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Classes.Registry;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseCategories
{
    public class PreferenceProvider
    {
        private readonly Registry.Key registryKey;

        public PreferenceProvider()
        {
            registryKey = Registry.Key.SystemComponentCategories;
        }

        #region Public Methods

        public IEnumerable<string> GetPreferenceSystemComponentCategories()
        {
            var preferenceString = Registry.ReadString(registryKey);
            // Empty entries are dropped, so "Doors,,Walls," reads back as Doors and Walls.
            return preferenceString
                .Split(',')
                .Where(x => x != string.Empty)
                .IgnoreNulls();
        }

        public bool PersistPreferenceSystemComponentCategories(IEnumerable<string> categoryNames)
        {
            // DefaultIfEmpty stops the unseeded Aggregate from throwing on an empty list. For
            // example, ["Doors","Walls"] becomes "Doors,Walls".
            var names = categoryNames.DefaultIfEmpty(string.Empty)
                .Aggregate((res, next) => res + "," + next);
            // Any exception from the registry write is reported as false instead of propagating.
            try
            {
                Registry.WriteString(registryKey, names);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
