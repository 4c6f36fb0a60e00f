/*
 * Base for report button values: it fixes the command id at construction and leaves key, label,
 * report value, emptiness and text updates to subclasses.
 */
using Desktop.Common.DynGui.GuiElements;

namespace Desktop.Reports.ButtonValues
{
    public abstract class ButtonValue : IButtonValue
    {
        public abstract string Key { get; }

        public abstract string Label { get; }

        public abstract string ReportOptionValue { get; }

        public string CommandId { get; }

        public abstract bool IsEmpty { get; }

        protected ButtonValue(string commandId)
        {
            CommandId = commandId;
        }

        public abstract void SetTextValue(string textValue);
    }
}
