/*
 * Reports changes to dynamic GUI data rows as log entries, one entry per version. Each row is cast
 * to DynGuiData, labelled by looking up its field in the window cache, and given a display value.
 * New versions fill only NewValue, deleted ones only OldValue, and updates fill both.
 */
using System;
using System.Collections.Generic;
namespace Domain.Services.Log {
    using Domain.DynGui;
    using Infrastructure.ORM;
    using Torvoza.Galtenix.Language;

    public class DynGuiVersionRowAnalyzer : IDomainVersionRowAnalyzer {
        private readonly WindowCache dynCache;
        /// <summary>
        /// Maps a row to the id of the entity the log belongs to.
        /// </summary>
        private readonly Func<DbParametricItem, int> getEntityIdFunc;

        public DynGuiVersionRowAnalyzer(WindowCache dynCache, Func<DbParametricItem, int> getEntityIdFunc) {
            this.dynCache = dynCache;
            this.getEntityIdFunc = getEntityIdFunc;
        }

        public IEnumerable<LogEntry> AnalyzeNewVersion(IDbParametricItemVersion version) {
            // Throws InvalidCastException if the item is not DynGuiData.
            var ver = (DynGuiData) version.Item;

            // New, deleted and updated rows all use the LANG_CHANGE action label.
            yield return new LogEntry(version.Version, this.getEntityIdFunc(version.Item)) {
                Action = Language.GetLang("LANG_CHANGE"),
                Field = this.GetFieldLabel(ver),
                NewValue = this.GetLogValue(ver)
            };
        }

        public IEnumerable<LogEntry> AnalyzeDeletedVersion(IDbParametricItemVersion version) {
            var ver = (DynGuiData) version.Item;

            yield return new LogEntry(version.Version, this.getEntityIdFunc(version.Item)) {
                Action = Language.GetLang("LANG_CHANGE"),
                Field = this.GetFieldLabel(ver),
                OldValue = this.GetLogValue(ver)
            };
        }

        public IEnumerable<LogEntry> AnalyzeUpdatedVersion(IDbParametricItemVersion version,
            IDbParametricItemVersion previousVersion) {
            var ver = (DynGuiData) version.Item;
            var prevVer = (DynGuiData) previousVersion.Item;

            yield return new LogEntry(version.Version, this.getEntityIdFunc(version.Item)) {
                Action = Language.GetLang("LANG_CHANGE"),
                Field = this.GetFieldLabel(ver),
                NewValue = this.GetLogValue(ver),
                OldValue = this.GetLogValue(prevVer)
            };
        }

        /// <summary>
        /// Picks the first set value: non-empty text, then a non-zero number, then true. A numeric
        /// 0 and a false flag both give an empty string; for example, null text with the number 12
        /// gives 12.
        /// </summary>
        private string GetLogValue(DynGuiData version) {
            if (!string.IsNullOrEmpty(version.TextValue)) {
                return version.TextValue;
            }

            var numericValue = version.NumericValue;
            if (numericValue != 0) {
                return numericValue.ToString();
            }

            if (version.LogicValue) {
                return Language.GetLang("LANG_YES");
            }

            return string.Empty;
        }

        private string GetFieldLabel(DynGuiData version) {
            // The field is keyed by flag, group, element and field number. When the cache has no
            // such field, the label carries that key instead, for example 1:2:3:4.
            var fieldInfo = this.dynCache.GetField(version.FlagNo, version.GroupNo, version.ElementNo, version.FieldNo);

            return fieldInfo != null
                       ? fieldInfo.FieldFlagNameWithoutDatatypeInfo
                       : $"Error: Unable to get field info {version.FlagNo}:{version.GroupNo}:{version.ElementNo}:{version.FieldNo}";
        }
    }
}
