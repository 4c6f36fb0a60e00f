using System.Collections.Generic;
using Autodesk.Revit.DB;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article
{
    /// <summary>
    /// The attributes of element types (families and their symbols) of the categories set.
    /// </summary>
    public interface IRevitExternalArticleAttributeManager : IExternalAttributeManager
    {
        IList<Category> Categories { get; set; }
    }
}

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance
{
    /// <summary>
    /// The attributes of placed elements of the categories set, with those reached through type,
    /// room, host and parent component.
    /// </summary>
    public interface IRevitExternalInstanceAttributeManager : IExternalAttributeManager
    {
        IList<Category> Categories { get; set; }
    }
}
