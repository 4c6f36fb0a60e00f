using System.Collections.Generic;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;

namespace Integration.Components
{
	/// <summary>
	/// Reads the model's types (articles) by their outside ids.
	/// </summary>
	public interface IModelledArticlesLoader <out TNativeObject>
		where TNativeObject : IModelledArticleContainer
	{
		IEnumerable<TNativeObject> LoadBy(IEnumerable<ModelledArticleExtId> externalIds);
	}
}
