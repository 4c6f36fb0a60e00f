/*
 * Holds the occurrence owners selected for a report, either as objects or as stored text, under a
 * fixed key and command id. The report option is the label itself, so owner names reach the report
 * rather than ids.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Extensions;

namespace Desktop.Reports.ButtonValues
{
    public class OccurrenceOwnerButtonValue : ButtonValue
    {
        public IEnumerable<OccurrenceOwner> OccurrenceOwners { get; private set; }

        public string OccurrenceOwnersAsString { get; private set; }

        public override string Key => "owner-selection";

        /// <summary>
        /// Text wins; otherwise Names are joined with a bare comma, so owners A and B give "A,B".
        /// That string also becomes the report option.
        /// </summary>
        public override string Label
        {
            get
            {
                if (!OccurrenceOwnersAsString.IsNullOrEmpty())
                    return OccurrenceOwnersAsString;

                if (!OccurrenceOwners.IsNullOrEmpty())
                    return string.Join(",", OccurrenceOwners.Select(o => o.Name));

                return string.Empty;
            }
        }

        /// <summary>
        /// Any change to Label's logic changes the report option too.
        /// </summary>
        public override string ReportOptionValue => Label;

        public override bool IsEmpty => OccurrenceOwnersAsString.IsNullOrEmpty() && OccurrenceOwners.IsNullOrEmpty();

        private OccurrenceOwnerButtonValue(IEnumerable<OccurrenceOwner> occurrenceOwners, string occurrenceOwnersAsString)
            : base("ChooseOwner")
        {
            this.OccurrenceOwners = occurrenceOwners;
            this.OccurrenceOwnersAsString = occurrenceOwnersAsString;
        }

        public static OccurrenceOwnerButtonValue FromDialogSelection(
            IEnumerable<OccurrenceOwner> occurrenceOwners)
        {
            return new OccurrenceOwnerButtonValue(occurrenceOwners, null);
        }

        public static OccurrenceOwnerButtonValue FromStringValue(string occurrenceOwnersAsString)
        {
            return new OccurrenceOwnerButtonValue(null, occurrenceOwnersAsString);
        }
        /// <summary>
        /// Clears the owners so the text feeds both Label and the report option.
        /// </summary>
        public override void SetTextValue(string textValue)
        {
            this.OccurrenceOwners = null;
            this.OccurrenceOwnersAsString = textValue;
        }
    }
}
