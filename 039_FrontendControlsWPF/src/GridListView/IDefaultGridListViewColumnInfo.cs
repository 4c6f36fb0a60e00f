/*
 * A column default that adds a width and a settable custom data template to the attribute default.
 */
using System.Windows;
using System.Windows.Controls;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;

namespace Frontend.Controls.WPF.GridListView
{
	public interface IDefaultGridListViewColumnInfo : IAttributeDefault
	{
		int Width { get; }
		DataTemplate CustomTemplate { get; set; }
    }
}
