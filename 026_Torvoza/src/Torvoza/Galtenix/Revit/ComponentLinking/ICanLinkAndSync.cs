using Domain;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.ComponentLinking
{
	/// <summary>
	/// Links occurrences to model instances.
	/// </summary>
	public interface ICanLinkAndSync<in TInstance>
	{
		/// <summary>
		/// Links an occurrence to a collection of instances and syncs their data
		/// </summary>
		bool LinkAndSyncData(Occurrence occurrence, IEnumerable<TInstance> instances, bool isOccurrenceNew);

		/// <summary>
		/// Unlink instances from an occurrence
		/// </summary>
		void Unlink(Occurrence occurrence, IEnumerable<TInstance> instances, bool updateGaltenix);
	}
}
