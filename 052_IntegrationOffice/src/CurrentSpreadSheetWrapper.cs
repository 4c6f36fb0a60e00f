/*
 * Chooses which spreadsheet backend to hand out. The constructor reads the stored
 * "SpreadSheetTarget" preference and parses it into the current target. A COM target returns
 * whatever the old-wrapper factory produces. Any other target returns an instance from the Telerik
 * factory, tagged with that target.
 */
using Frontend.Infrastructure;
using Infrastructure.Preferences;
using Infrastructure.Framework.Execution;
using System;

namespace Integration.Office
{
    [Singleton]
    public class CurrentSpreadSheetWrapper : ICurrentSpreadSheetWrapper
    {
        private readonly Func<Telerik.ExcelExportWrapper> telerik;
        private readonly Func<ExcelWrapperBase> oldWrapper;
        public CurrentSpreadSheetWrapper(Func<Telerik.ExcelExportWrapper> telerik, Func<ExcelWrapperBase> oldWrapper, IUserPreferenceService userPreference)
        {
            this.telerik = telerik;
            this.oldWrapper = oldWrapper;
            // The preference is read only once, at construction; a later change to the stored
            // value is not seen unless CurrentTargetAsString is set again.
            CurrentTargetAsString = userPreference.GetPreferenceValue("SpreadSheetTarget");
        }

        public SpreadSheetTarget CurrentTarget { get; set; }

        public string CurrentTargetAsString
        {
            get { return CurrentTarget.ToString(); }
            set
            {
                var parsed = FromStringToEnum(value);
                CurrentTarget =  parsed;
            }
        }

        public ISpreadSheet GetCurrent()
        {
            return Get(CurrentTarget);
        }

        public ISpreadSheet Get(SpreadSheetTarget target)
        {
            if (target == SpreadSheetTarget.COM)
            {
                return oldWrapper();
            }

            var val = telerik();
            // The Telerik wrapper serves every non-COM format, so it is told which format to
            // produce.
            val.CurrentTarget = target;

            return val;
        }

        public ISpreadSheet Get(string target)
        {
            return Get(FromStringToEnum(target));
        }

        private static SpreadSheetTarget FromStringToEnum(string value)
        {
            SpreadSheetTarget parsed;
            // A null or unrecognised string fails to parse and falls back to XLSX, so Get never
            // fails on a bad name; a numeric string such as "42" parses even when no member has
            // that value.
            if (!Enum.TryParse(value, out parsed))
            {
                return SpreadSheetTarget.XLSX;
            }
            return parsed;
        }
    }
}
