using System.Collections.Generic;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;

namespace Integration.Components
{
	/// <summary>
	/// Reads the model's instances by outside id, by system, by type (article) and by the key of
	/// the planned occurrence.
	/// </summary>
	public interface IModelledInstancesLoader <out TNativeObject>
		where TNativeObject : IModelledInstanceContainer
	{
		IEnumerable<TNativeObject> LoadByExtIds(IEnumerable<ModelledInstanceExtId> extIds);
		IEnumerable<TNativeObject> GetFromSystem(ModelledSystemExtId systemId);
		IEnumerable<TNativeObject> GetFromItem(ModelledArticleExtId itemId);
		IEnumerable<TNativeObject> LoadByKeys(IEnumerable<PlannedOccurrenceKey> keys);
	}
}
