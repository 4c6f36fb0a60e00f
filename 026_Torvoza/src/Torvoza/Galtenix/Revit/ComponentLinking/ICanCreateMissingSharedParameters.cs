/*
 * Creates missing shared parameters for the given elements, running the work through a transaction
 * wrapper.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.ComponentLinking
{
	public interface ICanCreateMissingSharedParameters
	{
		void CreateParameters(IEnumerable<Element> allInstances, Action<Action> transactionWrapper);
	}
}
