/*
 * Gives read and write access to the wrapped Revit command data.
 */
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.Wrappers
{

	public interface IRevitCommandDataWrapper
	{
		IRevitCommandData CommandData { get; set; }
	}

}
