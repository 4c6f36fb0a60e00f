/*
 * Button value with a second key and a settable second report option value.
 */
namespace Desktop.Common.DynGui.GuiElements
{
    public interface IButtonMultiValue : IButtonValue
	{
		string SecondKey { get; }
		string SecondReportOptionValue { get; set; }
	}
}
