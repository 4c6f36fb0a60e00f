/*
 * Keyed, labelled button value with a report option value, an emptiness flag and a text setter.
 */
namespace Desktop.Common.DynGui.GuiElements
{
    public interface IButtonValue
	{
		string Key { get; }
		string Label { get; }
		string ReportOptionValue { get; }
		bool IsEmpty { get; }
		void SetTextValue(string textValue);
	}
}
