/*
 * Declares queuing an action to run the next time the ArchiCAD context is entered.
 */
using System;

namespace Torvoza.Galtenix.ArchiCAD
{
	public interface IArchiCADContextProxy
	{
		void ExecuteOnNextContextEntry(global::System.Action action);
	}
}
