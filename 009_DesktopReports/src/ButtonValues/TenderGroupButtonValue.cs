/*
 * Keeps the tender-group choice behind the ChooseTenderGroup command, as TenderGroup objects from
 * a dialog or as a raw string, stored under "tender-group-id". A non-empty string takes precedence
 * in both getters. Otherwise Label shows each group's CodeAndName joined by ", " and
 * ReportOptionValue joins the ids with ",". IsEmpty requires both forms to be null or empty.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Reports.Commands;
using Languages;
using Domain;
using Infrastructure.Extensions;

namespace Desktop.Reports.ButtonValues
{
    public class TenderGroupButtonValue : ButtonValue
    {
        private TenderGroupButtonValue(IEnumerable<TenderGroup> tenderGroups, string tenderGroupsAsString)
            : base(ReportCommands.ChooseTenderGroup)
        {
            TenderGroups = tenderGroups;
            TenderGroupsAsString = tenderGroupsAsString;
        }

        public IEnumerable<TenderGroup> TenderGroups { get; private set; }
        public string TenderGroupsAsString { get; private set; }
        public override string Key { get { return "tender-group-id"; } }

        public override string Label
        {
            get
            {
                if (!TenderGroupsAsString.IsNullOrEmpty())
                {
                    // The string form is shown only as the localized LANG_SELECTED text, not as
                    // the string itself.
                    return Language.GetLang("LANG_SELECTED");
                }

                if (!TenderGroups.IsNullOrEmpty())
                {
                    return string.Join(", ", TenderGroups.Select(tg => tg.CodeAndName));
                }

                return string.Empty;
            }
        }

        public override string ReportOptionValue
        {
            get
            {
                if (!TenderGroupsAsString.IsNullOrEmpty())
                {
                    return TenderGroupsAsString;
                }

                if (!TenderGroups.IsNullOrEmpty())
                {
                    // Groups with Id 4 and 9 yield "4,9", and a stored string is returned
                    // unchanged in place of this.
                    return string.Join(",", TenderGroups.Select(tg => tg.Id));
                }

                return string.Empty;
            }
        }

        public override bool IsEmpty
        {
            get { return TenderGroupsAsString.IsNullOrEmpty() && TenderGroups.IsNullOrEmpty(); }
        }

        public static TenderGroupButtonValue FromDialogSelection(IEnumerable<TenderGroup> tenderGroups)
        {
            return new TenderGroupButtonValue(tenderGroups, null);
        }

        public static TenderGroupButtonValue FromStringValue(string tenderGroupsAsString)
        {
            return new TenderGroupButtonValue(null, tenderGroupsAsString);
        }

        public override void SetTextValue(string textValue)
        {
            // Nulling the groups makes the typed text the only source for both Label and the
            // option value.
            TenderGroups = null;
            TenderGroupsAsString = textValue;
        }
    }
}
