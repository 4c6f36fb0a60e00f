using System.Collections.Generic;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.Model
{
    /// <summary>
    /// Factory to makes IfcProducts into something that is easier for syncing
    /// Takes care of decomposition etc. (nested IfcProducts)
    /// </summary>
    public interface IIfcModelFactory
    {
        /// <summary>
        /// Accepts both types and instances, since both derive from IfcObjectDefinition.
        /// </summary>
        IEnumerable<IfcArticleLevel> CreateArticleGroups(IEnumerable<IfcObjectDefinition> ifcArticles);
    }
}
