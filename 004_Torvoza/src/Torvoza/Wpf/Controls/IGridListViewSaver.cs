/*
 * Contract that saves or loads a whole collection of column definitions.
 */
namespace Torvoza.Wpf.Controls {
	public interface IGridListViewSaver {
		void Save(GridListViewColumnDefinitionCollection definitions);
		void Load(GridListViewColumnDefinitionCollection definitions);
	}
}
