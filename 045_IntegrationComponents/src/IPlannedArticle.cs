/*
 * Read view of a planned article; Imported and Created in RequestStatus equal Existing, so all
 * three compare as the same value.
 */
using System;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public interface IPlannedArticle : IIdentifiable, IEquatable<IPlannedArticle>
	{
		PlannedArticleId Id { get; }
		RequestStatus Status { get; }
		string Description { get; }
	}
}
