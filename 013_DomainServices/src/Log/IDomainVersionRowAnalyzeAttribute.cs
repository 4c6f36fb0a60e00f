using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.Log
{
	/// <summary>
	/// Implementation of this needs a type converter if you are going to use it as column
	/// therefore it is made internal
	/// </summary>
	internal interface IDomainVersionRowAnalyzeAttribute
	{
		/// <summary>
		/// Text used as the label of the analysed value.
		/// </summary>
		string Label { get; }

		/// <summary>
		/// The attribute definitions needed in order to compute the value.
		/// </summary>
		IEnumerable<AttributeDefinition> DependentDefinitions { get; } 

		/// <summary>
		/// forState says whether the row is new, updated or deleted.
		/// </summary>
		string GetValueFrom(DbParametricItem item, RowVersionState forState);
	}
}
