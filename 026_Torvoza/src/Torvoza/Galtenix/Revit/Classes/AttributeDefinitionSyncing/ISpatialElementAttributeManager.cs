/*
 * Defines callbacks that create the model name shared parameter or read its value, and an
 * attribute manager bound to one Revit category.
 */
using Autodesk.Revit.DB;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    public delegate void CreateModelNameSharedParameter();

    public delegate string GetModelNameValue(ModelNameAttribute modelNameAttribute);

    public interface ISpatialElementAttributeManager : IExternalAttributeManager
    {
        Category Category { get; }

    }
}
