/*
 * Presents several IFC object definitions as a single external article, whose property dictionary
 * is taken from the first wrapped object alone.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.Model;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.Model
{
    public class IfcArticleFromInstances : ManyIfcExternalObjects , IExternalArticle
    {
        public IfcArticleFromInstances(IEnumerable<IfcObjectDefinition> ifcObjects)
            : base(ifcObjects)
        {
        }

        public Dictionary<string, IExProperty> AllExProperties
        {
            get
            {
                // First throws on an empty collection; the properties of every object after the
                // first are never consulted.
                return this.IfcObjects.First().AllExProperties;
            }
        }
    }
}
