/*
 * Wraps one report field as an editable column for the list column editor. It holds header and
 * width choices apart from the field until GetReportField copies them back into that same field
 * instance.
 */
using Domain;
using Frontend.WPF.ViewModel;
using System;
using System.Linq.Expressions;

namespace Desktop.Rooms.ReportBuilder.ListColumnEditor
{
    public class ListColumnViewModel : ViewModelBase
    {
        private readonly IReportField field;

        private string label;
        private double width;

        /// <summary>
        /// UseDefaultHeader starts true only when label and name are equal under a case-sensitive
        /// invariant-culture comparison. Width, unit and the remaining-width flag are copied only
        /// when the field has a Width; otherwise width stays 0, the unit null and the flag false.
        /// </summary>
        public ListColumnViewModel(IReportField field)
        {
            this.field = field;

            Name = field.Name;
            Label = field.Label;
            UseDefaultHeader = string.Equals(Name, Label, StringComparison.InvariantCulture);

            if (field.Width != null)
            {
                Width = field.Width.Value;
                Unit = field.Width.Unit;
                UseRemainingWidth = field.UseRemainingWidth;
            }
        }

        public string Name { get; }

        public string Label
        {
            get
            {
                return label;
            }

            set
            {
                label = value;
                Notify("Label");
                Notify(() => NameOrLabel);
            }
        }

        /// <summary>
        /// The header actually used: the name when the default header is chosen, otherwise the
        /// custom label.
        /// </summary>
        public string NameOrLabel
        {
            get
            {
                return UseDefaultHeader ? Name : Label;
            }
        }

        public double Width
        {
            get
            {
                return width;
            }

            set
            {
                width = value;
                Notify("Width");
            }
        }

        /// <summary>
        /// These three are plain auto-properties and raise no change notifications.
        /// </summary>
        public UnitType Unit { get; set; }
        public bool UseDefaultHeader { get; set; }
        public bool UseRemainingWidth { get; set; }

        /// <summary>
        /// The remaining-width flag is written back as chosen. A field that had it loses it
        /// when a fixed width is chosen.
        /// </summary>
        public IReportField GetReportField()
        {
            field.Label = NameOrLabel;

            if (UseRemainingWidth)
            {
                field.UseRemainingWidth = true;
            }
            else
            {
                field.UseRemainingWidth = false;
                field.Width = new UnitValue(Width, Unit);
            }

            return this.field;
        }
    }
}
