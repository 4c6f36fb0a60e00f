/*
 * Reads Revit data for a modelled item through a ModelProxy: a preview bitmap of its element, and
 * the element's value for the article configuration's key attribute. Each step runs only if the
 * previous one produced something, so a missing item or element gives a null image or an empty key
 * value.
 */
using System.Drawing;
using AddIns;
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class TypeInfoProvider
    {
        private readonly ModelProxy modelProxy;
        private readonly IAttributeConfigurationExtended articleConfig;

        public TypeInfoProvider(ModelProxy modelProxy, IAttributeConfigurationExtended articleConfig)
        {
            this.modelProxy = modelProxy;
            this.articleConfig = articleConfig;
        }

        public Bitmap GetPreviewImage(ModelledItem modelledItem, Size size)
        {
            return modelProxy.Retrieve(modelledItem).Take(revitArticle => revitArticle.RevitElement)
                .Take(type => type.GetPreviewImage(size))
                .Else(() => null);
        }

        public Maybe<ElementValue> GetKeyValue(ModelledItem modelledItem)
        {
            // A value is read only when the key attribute has an external definition; it is taken
            // from the element's own document.
            return articleConfig.KeyAttributeDefinition.ExternalAttributeDefinition.AThingOrNothing()
                .TakeMaybe(key =>
                    modelProxy.Retrieve(modelledItem).Take(revitArticle => revitArticle.RevitElement)
                        .Take(type => type.Document.GetElementValue(type, key))
                    );
        }
    }
}
