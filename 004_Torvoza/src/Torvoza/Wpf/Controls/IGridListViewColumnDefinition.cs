/*
 * Column definition for a grid list view that extends the attribute definition. It adds binding,
 * method, object and visibility path strings, current and default widths, a data format and
 * read-only column help text. The format enum numbers nine display kinds from 0 to 8, including
 * editable text and editable color.
 */
using System;
namespace Torvoza.Wpf.Controls {
	public enum ListViewColumnDataFormat {
		Text = 0,
		Integer = 1,
		Numeric = 2,
		Boolean = 3,
		Date = 4,
		DateTime = 5,
		Color = 6,
		EditableText = 7,
		EditableColor = 8
	};


	public interface IGridListViewColumnDefinition : IAttributeDefinition {
		string BindingPath    { get; set; } 
		string MethodName     { get; set; } 
		string ObjectPath     { get; set; }
		int CurrentWidth      { get; set; }
		int DefaultWidth      { get; set; }
		string VisibilityPath { get; set; } 

		string ColumnHelpText { get; }
		ListViewColumnDataFormat DataFormat { get; set; }
	}
}
