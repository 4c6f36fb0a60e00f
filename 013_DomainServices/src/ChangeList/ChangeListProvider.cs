/*
 * Thin access layer for change lists: saving and deleting go through the injected persister, while
 * listing goes through the mapper builder, so reads and writes use separate ORM components.
 */
using System;
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Domain.Services.ChangeList
{
	internal sealed class ChangeListProvider : IChangeListProvider
	{
		readonly IDbItemPersister<Domain.ChangeList> persister;
		readonly IDbItemMapperBuilder<Domain.ChangeList> builder;

		public ChangeListProvider(IDbItemPersister<Domain.ChangeList> persister, IDbItemMapperBuilder<Domain.ChangeList> builder)
		{
			this.persister = persister;
			this.builder = builder;
		}

		public bool DeleteChangeList(Domain.ChangeList itemToDelete)
		{
			return this.persister.Delete(itemToDelete);
		}

		public IList<Domain.ChangeList> GetChangeLists()
		{
			return this.builder.GetAllItems();
		}

		public bool CreateChangelist(Domain.ChangeList itemToPersist)
		{
			// Only creation checks for null, throwing ArgumentException; the boolean result is
			// whatever the persister's Save returns.
			if (itemToPersist == null)
				throw new ArgumentException("Changelist cannot be null");

			return this.persister.Save(itemToPersist);
		}
	}
}
