/*
 * Builds a model name filter either as a Maybe definition or as a DbFilter; allowEmpty is passed
 * to both forms.
 */
using Infrastructure.ORM;
using Infrastructure.Syntax;

namespace Integration.Components.Loading
{
	public interface IModelNameFilter
	{
		Maybe<ModelNameFilterDefinition> CreateModelNameFilter (bool allowEmpty);
		DbFilter GetFilter (bool allowEmpty);
	}
}
