/*
 * Deletes occurrences by handing them to the Occurrence persister from the injected factory; the
 * returned bool is whatever that persister's Delete reports, with no checks here.
 */
using System.Collections.Generic;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Domain.Services.Systems
{
    public class DeleteComponentService : IDeleteComponentService
    {
        private readonly IMultiDbItemPersisterFactory persisterFactory;

        public DeleteComponentService(IMultiDbItemPersisterFactory persisterFactory)
        {
            this.persisterFactory = persisterFactory;
        }

        public bool DeleteComponents(IEnumerable<Occurrence> occurrences)
        {
			return persisterFactory.Get<Occurrence>().Delete(occurrences);
        }
    }
}
