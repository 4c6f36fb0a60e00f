/*
 * Include options for list view columns, numbered 0 to 3, and a contract for an attribute shown as
 * a column. The contract holds current and default positions, group name, help text, label,
 * include option and inclusion state, plus a Reset method.
 */
namespace Torvoza.Wpf.Controls {
	public enum ListViewColumnIncludeOption {
		MANDATORY = 0,
		MANDATORY_INTERNAL = 1,
		OPTIONAL_DEFAULT_ON = 2,
		OPTIONAL_DEFAULT_OFF = 3
	};

	public interface IAttributeDefinition {
		int     CurrentPosition { get; set; }
		int		DefaultPosition { get; set; }
		string  GroupName       { get; set; }
		string  HelpText        { get; set; }
		ListViewColumnIncludeOption IncludeOption  { get; set; }
		bool	IsIncluded      { get; set; }
		string  Label           { get; set; }

		void Reset();
	}
}
