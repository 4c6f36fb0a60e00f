/*
 * Contract for a view whose data context can be set but not read.
 */
namespace Torvoza.Galtenix.MVVM {
	public interface IView {
		object DataContext { set; }
	}
}
