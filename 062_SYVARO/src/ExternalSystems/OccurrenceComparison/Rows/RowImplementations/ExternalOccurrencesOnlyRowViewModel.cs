/*
 * Row for external instances that have no planned counterpart. It takes its instances, article and
 * count from the instance group and builds a model-only match result from them. It never assigns a
 * room item and returns an empty string for every attribute.
 */
using System.Linq;
using System.Windows.Media;
using Domain;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;

namespace SYVARO.ExternalSystems.OccurrenceComparison.Rows.RowImplementations
{
	public class ExternalOccurrencesOnlyRowViewModel : BaseRowViewModel<Room>
	{
		public ExternalOccurrencesOnlyRowViewModel(
			IInstanceGroupedForType instanceGroup,
			int statusCode, string statusMessage, ImageSource icon)
		{
			ExternalInstances = instanceGroup.Instances;
			// The model count is the number of instances. For example, a group of 4 instances
			// gives CountInModel 4 and CountInDb 0.
			CountInModel = instanceGroup.Instances.Count();
			CountInDb = 0;

			ExternalArticle = instanceGroup.Article;

			StatusCode = statusCode;
			StatusMessage = statusMessage;
			Icon = icon;

			MatchResult = new ModelOnlyInstancesMatchResult
			{
				ExternalArticle = instanceGroup.Article,
				ExternalRoom = instanceGroup.ContainedIn,
				ExternalInstances = instanceGroup.Instances
			};
		}

		public override object GetValue(AttributeDefinition definition)
		{
			return string.Empty;
		}
	}
}
