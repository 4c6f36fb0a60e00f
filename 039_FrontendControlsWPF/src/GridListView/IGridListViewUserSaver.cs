/*
 * A saver that also returns a tag's stored registry column defaults.
 */
using System.Collections.Generic;

namespace Frontend.Controls.WPF.GridListView
{
	public interface IGridListViewUserSaver : IGridListViewSaver
	{
		IEnumerable<RegistryColumnValue> LoadDefaults (string tag);
	}
}
