/*
 * Delegates for creating the model-name shared parameter and for reading a model name value.
 */
namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    public delegate void CreateModelNameSharedParameter();
    public delegate string GetModelNameValue(ModelNameAttribute modelNameAttribute);
}
