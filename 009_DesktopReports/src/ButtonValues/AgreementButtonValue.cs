/*
 * Holds an agreement choice for a report button, either as agreement objects picked in a dialog or
 * as a ready-made string, and turns it into a button label and a report option value. Each factory
 * fills one source and leaves the other null, and SetTextValue moves the value over to the string
 * source. Label and ReportOptionValue both check the string first, so a stored string takes
 * precedence over a list.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Reports.ButtonValues
{
    public class AgreementButtonValue : ButtonValue
    {
        private AgreementButtonValue(IEnumerable<Agreement> agreements, string agreementsAsString) : base("ChooseAgreement")
        {
            Agreements = agreements;
            AgreementsAsString = agreementsAsString;
        }

        public IEnumerable<Agreement> Agreements { get; private set; }

        public string AgreementsAsString { get; private set; }

        public override string Key => "agreement-selection";

        /// <summary>
        /// Text input shows only the localized "selected" marker, not the raw text; a list joins
        /// number and name, e.g. agreements 12 "North" and 15 "South" give "12 - North, 15 -
        /// South".
        /// </summary>
        public override string Label
        {
            get
            {
                if (!AgreementsAsString.IsNullOrEmpty())
                {
                    return Language.GetLang("LANG_SELECTED");
                }

                if (!Agreements.IsNullOrEmpty())
                {
                    return string.Join(", ", Agreements.Select(a => a.Number + " - " + a.Name));
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// A list becomes Ids joined by a bare comma, e.g. "3,7"; a stored string is passed on
        /// unchanged, with no parsing.
        /// </summary>
        public override string ReportOptionValue
        {
            get
            {
                if (!AgreementsAsString.IsNullOrEmpty())
                {
                    return AgreementsAsString;
                }

                if (!Agreements.IsNullOrEmpty())
                {
                    return string.Join(",", Agreements.Select(r => r.Id.ToString()));
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Counts as empty only when neither source holds a value.
        /// </summary>
        public override bool IsEmpty => AgreementsAsString.IsNullOrEmpty() && Agreements.IsNullOrEmpty();

        public static AgreementButtonValue FromDialogSelection(IEnumerable<Agreement> agreements)
        {
            return new AgreementButtonValue(agreements, null);
        }

        public static AgreementButtonValue FromStringValue(string agreementsAsString)
        {
            return new AgreementButtonValue(null, agreementsAsString);
        }

        /// <summary>
        /// Dropping the list leaves the text as the sole source, so reads cannot mix an old
        /// selection with the new text.
        /// </summary>
        public override void SetTextValue(string textValue)
        {
            Agreements = null;
            AgreementsAsString = textValue;
        }
    }
}
