/*
 * Deletes a batch of template occurrences through the TemplateOccurrence persister from the
 * multi-database factory. Null or empty input returns false without reaching the persister.
 */
using System.Collections.Generic;
using Infrastructure.Extensions;
using Infrastructure.ORM.Persistence;

namespace Domain.Services.TemplateOccurrences
{
	public class DeleteTemplateOccurrenceService : IDeleteTemplateOccurrenceService
	{
		private readonly IMultiDbItemPersisterFactory persisterFactory;

		public DeleteTemplateOccurrenceService(IMultiDbItemPersisterFactory persisterFactory)
		{
			this.persisterFactory = persisterFactory;
		}

		public bool DeleteTemplateOccurrences(IEnumerable<TemplateOccurrence> occurrences)
		{
			// Empty() may enumerate the sequence once, before the persister enumerates it again.
			if (occurrences == null || occurrences.Empty())
			{
				return false;
			}

			return this.persisterFactory.Get<TemplateOccurrence>().Delete(occurrences);
		}
	}
}
