/*
 * Read-only contract exposing an integer gross quantity and whether the occurrence is editable.
 */
namespace Torvoza.Galtenix.Classes.Item {
	public interface IRoomArticleOccurrence {
		int GrossQuantity {
			get;
		}

		bool IsEditable {
			get;
		}
	}
}
