/*
 * Produces one log entry per dynamic-GUI data version. The field's display name is looked up in a
 * window cache, and the value is rendered from whichever of the text, numeric or logical slots is
 * set. New versions fill only the new value, deleted versions only the old value, and updated
 * versions fill both by comparing with the previous version's data. Every item is cast to
 * DynGuiData, so any other item type throws InvalidCastException when its entry is produced.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Domain.DynGui;
using Infrastructure.ORM;
using Languages;

namespace Domain.Services.Logs
{
    internal class DynGuiVersionRowAnalyzer : IDomainVersionRowAnalyzer
    {
        private readonly WindowCache dynCache;
        /// <summary>
        /// Maps an item to the entity id stored on each entry, so the caller decides which entity
        /// the log groups under.
        /// </summary>
        private readonly Func<DbParametricItem, int> getEntityIdFunc;

        /// <summary>
        ///     Instantiate with needed data for the LogManger to retrieve data for log analyzing
        /// </summary>
        public DynGuiVersionRowAnalyzer(WindowCache dynCache, Func<DbParametricItem, int> getEntityIdFunc)
        {
            this.dynCache = dynCache;
            this.getEntityIdFunc = getEntityIdFunc;
        }

        /// <summary>
        ///     Returns log for a new version
        /// </summary>
        public IEnumerable<LogEntry> AnalyzeNewVersion(IDbParametricItemVersion version)
        {
            // Because the method is an iterator, this cast runs on first enumeration, not when the
            // method is called.
            var data = (DynGuiData) version.Item;
            yield return new LogEntry(version.Version, this.getEntityIdFunc(version.Item))
            {
                Action = Language.GetLang("LANG_CHANGE"),
                Field = this.GetFieldLabel(data),
                NewValue = this.GetLogValue(data)
            };
        }

        /// <summary>
        ///     Returns log for a deleted version
        /// </summary>
        public IEnumerable<LogEntry> AnalyzeDeletedVersion(IDbParametricItemVersion version)
        {
            var data = (DynGuiData) version.Item;

            yield return new LogEntry(version.Version, this.getEntityIdFunc(version.Item))
            {
                Action = Language.GetLang("LANG_CHANGE"),
                Field = this.GetFieldLabel(data),
                OldValue = this.GetLogValue(data)
            };
        }

        /// <summary>
        ///     Returns log for an updated version by comparing it with its previous version showing both old and new values
        /// </summary>
        public IEnumerable<LogEntry> AnalyzeUpdatedVersion(IDbParametricItemVersion version, IDbParametricItemVersion previousVersion)
        {
            var data = (DynGuiData) version.Item;
            var previousData = (DynGuiData) previousVersion.Item;
            // The field label is resolved from the current version's field numbers only.
            yield return new LogEntry(version.Version, this.getEntityIdFunc(version.Item))
            {
                Action = Language.GetLang("LANG_CHANGE"),
                Field = this.GetFieldLabel(data),
                NewValue = this.GetLogValue(data),
                OldValue = this.GetLogValue(previousData)
            };
        }

        /// <summary>
        /// Slots are checked in the order text, numeric, logical, and the first one that is set
        /// wins.
        /// </summary>
        private string GetLogValue(DynGuiData version)
        {
            if (!string.IsNullOrEmpty(version.TextValue))
            {
                return version.TextValue;
            }

            decimal numericValue = version.NumericValue;
            // Zero counts as unset here, so a numeric field holding 0 with no text and a false
            // flag logs as an empty string.
            if (numericValue != 0M)
            {
                // Uses the current thread culture, so 1234.5 renders as "1234,5" under a culture
                // that uses a decimal comma.
                return numericValue.ToString(CultureInfo.CurrentCulture);
            }

            // Only true is rendered; false falls through to the empty string.
            if (version.LogicValue)
            {
                return Language.GetLang("LANG_YES");
            }

            return string.Empty;
        }

        private string GetFieldLabel(DynGuiData version)
        {
            var field = this.dynCache.GetField(version.FlagNo, version.GroupNo, version.GroupElementNo, version.FieldNo);
            if (field != null)
            {
                return field.FieldFlagNameWithoutDataTypeInfo;
            }

            // A field missing from the cache yields a readable placeholder built from the four
            // numbers, for example "Error: Unable to get field info 1:2:3:4".
            return "Error: Unable to get field info " + version.FlagNo + ":" + version.GroupNo + ":" + version.GroupElementNo + ":" + version.FieldNo;
        }
    }
}
