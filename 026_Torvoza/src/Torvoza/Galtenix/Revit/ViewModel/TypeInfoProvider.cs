/*
 * Reads Revit type data for a modelled article by resolving it through ModelProxy to its Revit
 * element: one method returns a preview image, the other returns the value of the configured key
 * attribute. Both use Maybe-style chaining, so a missing element ends the chain without throwing.
 */
using System.Drawing;
using AddIns;
using Autodesk.Revit.DB;
using Frontend.Infrastructure;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.RevitServices;
using System.Linq;
using Infrastructure.Helpers;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class TypeInfoProvider
    {
        private readonly ModelProxy modelProxy;
        private readonly IAttributeConfigurationExtended articleConfig;

        public TypeInfoProvider(ModelProxy modelProxy,IAttributeConfigurationExtended articleConfig)
        {
            this.modelProxy = modelProxy;
            this.articleConfig = articleConfig;
        }

        public Bitmap GetPreviewImage(ModelledItem modelledItem, Size size)
        {
            // Each Take runs only when the previous step produced a value; Else turns an empty
            // result into a null Bitmap.
            return modelProxy.Retrieve(modelledItem)
                .Take(revitArticle => revitArticle.RevitElement)
                .Take(type => type.GetPreviewImage(size))
                .Else(() => null);
        }

        public Maybe<ElementValue> GetKeyValue(ModelledItem modelledItem)
        {
            // The result is empty when the configuration has no external key definition or the
            // item cannot be resolved to a Revit element; otherwise the value is read from the
            // element's own document.
            return articleConfig.KeyAttributeDefinition.ExternalAttributeDefinition
                .AThingOrNothing()
                .TakeMaybe(key =>
                    modelProxy.Retrieve(modelledItem)
                        .Take(revitArticle => revitArticle.RevitElement)
                        .Take(type => RevitUtils.GetElementValue(type.Document, type, key)));
        }
    }
}
