/*
 * Stores a tender selection for the "tender-id" report option, either as Tender objects chosen in
 * a dialog or as a raw string. Every getter prefers a non-empty string; otherwise Label lists the
 * tenders for display and ReportOptionValue lists their ids. SetTextValue nulls the objects so
 * typed text replaces a dialog choice, and IsEmpty is true only when both forms are empty.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Reports.Commands;
using Languages;
using Domain;
using Infrastructure.Extensions;

namespace Desktop.Reports.ButtonValues
{
    public class TenderButtonValue : ButtonValue
    {
        private TenderButtonValue(IEnumerable<Tender> tenders, string tendersAsString)
            : base(ReportCommands.ChooseTender)
        {
            Tenders = tenders;
            TendersAsString = tendersAsString;
        }

        public IEnumerable<Tender> Tenders { get; private set; }
        public string TendersAsString { get; private set; }
        public override string Key { get { return "tender-id"; } }

        public override string Label
        {
            get
            {
                if (!TendersAsString.IsNullOrEmpty())
                {
                    // A string value is not turned back into tenders here, so only the localized
                    // LANG_SELECTED text is shown.
                    return Language.GetLang("LANG_SELECTED");
                }

                if (!Tenders.IsNullOrEmpty())
                {
                    // A tender with Number 12, Name Walls and Id 5 displays as "12 - Walls" but is
                    // sent as "5".
                    return string.Join(", ", Tenders.Select(t => t.Number + " - " + t.Name));
                }

                return string.Empty;
            }
        }

        public override string ReportOptionValue
        {
            get
            {
                if (!TendersAsString.IsNullOrEmpty())
                {
                    return TendersAsString;
                }

                if (!Tenders.IsNullOrEmpty())
                {
                    return string.Join(",", Tenders.Select(t => t.Id));
                }

                return string.Empty;
            }
        }

        public override bool IsEmpty
        {
            get { return TendersAsString.IsNullOrEmpty() && Tenders.IsNullOrEmpty(); }
        }

        public static TenderButtonValue FromDialogSelection(IEnumerable<Tender> tenders)
        {
            return new TenderButtonValue(tenders, null);
        }

        public static TenderButtonValue FromStringValue(string tendersAsString)
        {
            return new TenderButtonValue(null, tendersAsString);
        }

        public override void SetTextValue(string textValue)
        {
            Tenders = null;
            TendersAsString = textValue;
        }
    }
}
