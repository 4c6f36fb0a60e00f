/*
 * Wraps one IFC object definition as an external article; all behaviour comes from
 * IfcExternalObject.
 */
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.Model;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.Model
{
    public class IfcArticle : IfcExternalObject, IExternalArticle
    {
        public IfcArticle(IfcObjectDefinition ifcObject) : base(ifcObject)
        {
        }
    }
}
