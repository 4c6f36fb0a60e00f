/*
 * Links a planned occurrence to a model item by resolving the occurrence to a domain Occurrence.
 * It then writes that Occurrence's key data onto the item through the injected writer and returns
 * the writer's result. Unlinking throws NotSupportedException.
 */
using System;
using Torvoza.Galtenix.Addins;
using Domain;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Repositories;
using AddIns;

namespace Torvoza.Galtenix.ArchiCAD
{
	public class PlannedOccurrenceStorageInAC : IPlannedOccurrenceStorageInModel
	{
		private readonly ICanResolve<IAmPlannedOccurrence, Occurrence> resolver;
		private readonly ICanWriteKeyData<Occurrence> linker;

		public PlannedOccurrenceStorageInAC(ICanResolve<IAmPlannedOccurrence, Occurrence> resolver, ICanWriteKeyData<Occurrence> linker)
		{
			this.resolver = resolver;
			this.linker = linker;
		}

		public bool Link(IAmPlannedOccurrence occurrence, IExternalItem instance)
		{
			return linker.WriteKeyData(resolver.Resolve(occurrence), instance, null, null);
		}

		public void Unlink(IAmPlannedOccurrence occurrence, IExternalItem instance)
		{
			throw new NotSupportedException();
		}

	}
}
