/*
 * Binds the generic model name filter logic to a Revit command: the core receives callbacks that
 * create the shared parameter in the command's document and read the model name from its project
 * information.
 */
using Integration.Components.Loading;
using Integration.Concepts;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing { 
	public class ModelNameFilterConstructor : ICanCreateModelNameFilter {
		private readonly IRevitCommandData commandData;
		private readonly ModelNameFilterConstructorCore core;

		public ModelNameFilterConstructor(IAttributeConfiguration config, IRevitCommandData commandData) {
			// The callbacks read commandData only when invoked, so assigning it after the core is
			// built is harmless.
			core = new ModelNameFilterConstructorCore(config, CreateModelNameSharedParameter, GetModelNameValue);
			this.commandData = commandData;
		}

		public Infrastructure.Syntax.Maybe<ModelNameFilterDefinition> CreateModelNameFilter() {
			return core.CreateModelNameFilter();
		}

		private void CreateModelNameSharedParameter() {
			ModelNameAttribute.CreateSharedParameter(commandData.Document);
		}

		private string GetModelNameValue(ModelNameAttribute modelNameAttribute) {
			return (string)modelNameAttribute.GetValueFrom(commandData.Document.ProjectInformation).Value;
		}
	}
}
