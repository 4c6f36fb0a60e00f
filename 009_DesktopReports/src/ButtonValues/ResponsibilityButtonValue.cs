/*
 * Holds the responsibilities selected for a report, either as objects from a dialog or as stored
 * text, under a fixed key and command id. The report option equals the label, so responsibility
 * codes are what go to the report.
 */
using Domain;
using Infrastructure.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Reports.ButtonValues
{
    public class ResponsibilityButtonValue : ButtonValue
    {
        public IEnumerable<Responsibility> Responsibilities { get; private set; }

        public string ResponsibilitiesAsString { get; private set; }

        public override string Key => "responsibility-selection";

        /// <summary>
        /// Text wins; otherwise each Code is joined with a bare comma, so codes R1 and R2 give
        /// "R1,R2".
        /// </summary>
        public override string Label
        {
            get
            {
                if (!ResponsibilitiesAsString.IsNullOrEmpty()) return ResponsibilitiesAsString;

                if (!Responsibilities.IsNullOrEmpty())
                    return string.Join(",", Responsibilities.Select(r => r.Code));

                return string.Empty;
            }
        }

        /// <summary>
        /// Shares Label's logic, so the label and report option always change together.
        /// </summary>
        public override string ReportOptionValue => Label;

        public override bool IsEmpty => ResponsibilitiesAsString.IsNullOrEmpty() && Responsibilities.IsNullOrEmpty();

        private ResponsibilityButtonValue(
            IEnumerable<Responsibility> responsibilities,
            string responsibilitiesAsString)
            : base("ChooseResponsibility")
        {
            this.Responsibilities = responsibilities;
            this.ResponsibilitiesAsString = responsibilitiesAsString;
        }

        public static ResponsibilityButtonValue FromDialogSelection(
            IEnumerable<Responsibility> responsibilities)
        {
            return new ResponsibilityButtonValue(responsibilities, null);
        }

        public static ResponsibilityButtonValue FromStringValue(string responsibilitiesAsString)
        {
            return new ResponsibilityButtonValue(null, responsibilitiesAsString);
        }
        /// <summary>
        /// Clears the objects so the given text becomes both the label and the option.
        /// </summary>
        public override void SetTextValue(string textValue)
        {
            this.Responsibilities = null;
            this.ResponsibilitiesAsString = textValue;
        }
    }
}
