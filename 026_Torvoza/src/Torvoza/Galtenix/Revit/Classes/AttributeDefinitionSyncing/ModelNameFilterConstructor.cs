/*
 * Binds the shared model name filter logic to one Revit command's document. The core receives two
 * callbacks: one creates the shared parameter in that document, the other reads the model name
 * from its project information. Both public methods delegate to the core.
 */
using Integration.Concepts;
using Integration.Components.Loading;
using Integration.Concepts.Configurations;
using Infrastructure.ORM;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    public class ModelNameFilterConstructor : IModelNameFilter
    {
        private readonly IRevitCommandData commandData;
        private readonly ModelNameFilterConstructorCore core;

        public ModelNameFilterConstructor(IAttributeConfiguration config, IRevitCommandData commandData)
        {
            // Passing method groups before commandData is assigned works, because the callbacks
            // read that field only when the core invokes them.
            this.core = new ModelNameFilterConstructorCore(config, CreateModelNameSharedParameter, GetModelNameValue);
            this.commandData = commandData;
        }

        public Maybe<ModelNameFilterDefinition> CreateModelNameFilter(bool allowEmpty)
        {
            return core.CreateModelNameFilter(allowEmpty);
        }

        public DbFilter GetFilter(bool allowEmpty)
        {
            // When no model name filter applies, DbFilter.Empty is returned instead of Nothing.
            return core.CreateModelNameFilter(allowEmpty).Take(x => x.ModelFilter).Else(() => DbFilter.Empty);
        }

        private void CreateModelNameSharedParameter()
        {
            ModelNameAttribute.CreateSharedParameter(commandData.Document);
        }

        private string GetModelNameValue(ModelNameAttribute modelNameAttribute)
        {
            return (string) modelNameAttribute.GetValueFrom(commandData.Document.ProjectInformation).Value;
        }
    }
}
