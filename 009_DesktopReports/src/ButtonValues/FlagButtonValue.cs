/*
 * Holds the flags checked in a multi-checkbox dialog, or their stored text, for a report button
 * whose command id and key come from the caller. Label and ReportOptionValue both prefer the text.
 * When text is set, that same text is shown as the label instead of a localized marker.
 */
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Infrastructure.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Reports.ButtonValues
{
    public class FlagButtonValue : ButtonValue
    {
        public IEnumerable<MultiCheckboxSelectionViewModel> Flags { get; private set; }

        public string FlagsAsString { get; private set; }

        public override string Key { get; }

        /// <summary>
        /// With text set, the label is that text; otherwise it is the view models' Names joined
        /// with ", ".
        /// </summary>
        public override string Label
        {
            get
            {
                if (!FlagsAsString.IsNullOrEmpty())
                    return FlagsAsString;

                if (!Flags.IsNullOrEmpty())
                    return string.Join(", ", Flags.Select(vm => vm.Name));

                return string.Empty;
            }
        }

        /// <summary>
        /// View model Ids are joined by commas without spaces, so Ids 1 and 5 give "1,5".
        /// </summary>
        public override string ReportOptionValue
        {
            get
            {
                if (!FlagsAsString.IsNullOrEmpty())
                    return FlagsAsString;

                if (!Flags.IsNullOrEmpty())
                    return string.Join(",", Flags.Select(vm => vm.Id));

                return string.Empty;
            }
        }

        public override bool IsEmpty => FlagsAsString.IsNullOrEmpty() && Flags.IsNullOrEmpty();

        private FlagButtonValue(string commandId, string key, IEnumerable<MultiCheckboxSelectionViewModel> flags, string flagsAsString)
            : base(commandId)
        {
            this.Key = key;
            this.Flags = flags;
            this.FlagsAsString = flagsAsString;
        }

        public static FlagButtonValue FromDialogSelection(
            string commandId,
            string key,
            IEnumerable<MultiCheckboxSelectionViewModel> flags)
        {
            return new FlagButtonValue(commandId, key, flags, null);
        }

        public static FlagButtonValue FromStringValue(string commandId, string key, string flagsAsString)
        {
            return new FlagButtonValue(commandId, key, null, flagsAsString);
        }

        /// <summary>
        /// Switches to the text form and discards the previous flag objects.
        /// </summary>
        public override void SetTextValue(string textValue)
        {
            this.Flags = null;
            this.FlagsAsString = textValue;
        }
    }
}
