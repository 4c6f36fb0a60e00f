/*
 * Supplies the default occurrence priority and owner, both read once in the constructor from
 * stored preferences and the item cache. Priority is loaded before owner. The getters only return
 * those stored values, so later changes to the preferences or the cache are not seen by an
 * existing instance.
 */
using System;
using Infrastructure.Preferences;
using System.Linq;

namespace Domain.Services
{

    public class OccurrenceSettingsProvider : IOccurrenceSettingsProvider
    {
        private readonly IDbPreferenceService preference;
        private readonly IItemCache cache;

        /// <summary>
        /// Set to a cached priority by LoadPriority. It is never null after the constructor
        /// finishes.
        /// </summary>
        private OccurrencePriority defaultPriority;

        /// <summary>
        /// Stays null when the preference is blank or names no cached owner.
        /// </summary>
        private OccurrenceOwner defaultOwner;

        public OccurrenceSettingsProvider(IDbPreferenceService preference, IItemCache cache)
        {
            this.preference = preference;
            this.cache = cache;
            LoadPriority();
            LoadOwner();
        }

        #region Public services

        public OccurrencePriority GetPriority()
        {
            return defaultPriority;
        }

        public OccurrenceOwner GetOwner()
        {
            return defaultOwner;
        }

        #endregion

        #region Private methods

        private void LoadOwner()
        {
            var defaultOwnerString = preference.GetPreference<string>("default-owner");
            if (!string.IsNullOrWhiteSpace(defaultOwnerString))
            {
                // The owner is matched by exact name, with no trimming.
                this.defaultOwner = this.cache.Items<OccurrenceOwner>().FirstOrDefault(i => i.Name == defaultOwnerString);
            }
        }

        private void LoadPriority()
        {
            // With no cached priorities the constructor throws. The instance then cannot be
            // created at all.
            var def = preference.GetPreference<string>("default-priority");
            var values = cache.Items<OccurrencePriority>();
            if (!values.Any())
            {
                throw new InvalidOperationException("No Item priorities defined. Please insert at least one priority in the administration.");
            }

            if (!string.IsNullOrWhiteSpace(def))
            {
                // Both sides are trimmed, so a preference of " 2 " matches a priority stored as
                // "2".
                defaultPriority = values.FirstOrDefault(i => i.Priority.Trim() == def.Trim());
            }

            if (defaultPriority == null)
            {
                // This fallback runs when the preference is blank or matches nothing. Priority is
                // a string, so the order is textual: with "10" and "2", "10" comes first.
                defaultPriority = values.OrderBy(x => x.Priority).First();
            }
        }

        #endregion
    }
}
