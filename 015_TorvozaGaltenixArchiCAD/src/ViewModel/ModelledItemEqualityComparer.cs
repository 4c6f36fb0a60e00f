/*
 * Treats two modelled items as equal when the repository resolves both to the same key value, so
 * hashed collections group items by key, not by reference.
 */
using System.Collections.Generic;
using AddIns;
using Torvoza.Galtenix.Addins.Repositories;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
	public class ModelledItemEqualityComparer : IEqualityComparer<ModelledItem>
	{
		private readonly IRepository<ACObjectItem, ModelledItem> repository;

		public ModelledItemEqualityComparer(IRepository<ACObjectItem, ModelledItem> repository)
		{
			this.repository = repository;
		}

		public bool Equals(ModelledItem x, ModelledItem y)
		{
			if (x == y)
			{
				return true;
			}

			if (x == null || y == null)
			{
				return false;
			}

			return EqualityComparer<string>.Default.Equals(this.repository.Resolve(x).KeyValue, this.repository.Resolve(y).KeyValue);
		}

		public int GetHashCode(ModelledItem obj)
		{
			if (obj == null)
			{
				return -1;
			}

			// A null key hashes like an empty string, which keeps this consistent with Equals,
			// where two null keys compare equal.
			return (this.repository.Resolve(obj).KeyValue ?? string.Empty).GetHashCode();
		}

	}
}
