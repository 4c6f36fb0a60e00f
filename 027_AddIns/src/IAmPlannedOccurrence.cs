/*
 * Describes a planned occurrence of an article as read-only data; MergeEquipment groups these by
 * ArticleId and sums GrossQuantity to get a row's planned count.
 */
using System;
using System.Collections.Generic;
using Infrastructure.ORM;

namespace AddIns
{
	public interface IAmPlannedOccurrence : IParametricItemRead
	{
		int? QuantityId { get; }
		int GrossQuantity { get; }   
		int? ArticleId { get; }   
		int? ListType { get; }

		string Comment { get; } 
		string Priority { get; }


		bool IsEditable { get; }

		IEnumerable<Tuple<string, string>> InstanceAttributeValues { get; }
		OccurrenceHost Host { get; }
		int PlannedExistingQuantity { get; }
		int RealExistingQuantity { get; }

		bool HasSubArticles { get; }
	}
}
