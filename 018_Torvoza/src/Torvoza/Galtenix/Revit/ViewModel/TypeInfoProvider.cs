/*
 * Looks up the Revit element behind a modelled item through the model proxy and reads two things
 * from it: a preview bitmap, or the value of the article configuration's key attribute. Both
 * lookups use the same chain: retrieve the item, take its RevitElement, then read from it. A
 * missing step short-circuits the rest of the chain.
 */
using System.Drawing;
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class TypeInfoProvider
    {
        private readonly ModelProxy modelProxy;

        private readonly IAttributeConfigurationPersisted ArticleAttributeConfiguration;

        public TypeInfoProvider(ModelProxy modelProxy, IAttributeConfigurationPersisted articleAttributeConfiguration)
        {
            this.modelProxy = modelProxy;
            this.ArticleAttributeConfiguration = articleAttributeConfiguration;
        }

        /// <summary>
        /// Each Take step only runs when the previous one produced a value. If there is no
        /// retrieved article or element, the Else fallback returns null instead of a bitmap.
        /// </summary>
        public Bitmap GetPreviewImage(AddIns.ModelledItem modelledItem, Size size)
        {
            return this.modelProxy.Retrieve(modelledItem)
                      .Take(revitArticle => revitArticle.RevitElement)
                      .Take(type => type.GetPreviewImage(size))
                      .Else(() => null);
        }

        /// <summary>
        /// Unlike GetPreviewImage, there is no fallback here, so an absent key definition or a
        /// missing element comes back as an empty Maybe.
        /// </summary>
        public Maybe<ElementValue> GetKeyValue(AddIns.ModelledItem modelledItem)
        {
            // The explicit cast throws InvalidCastException if KeyAttributeDefinition does not
            // implement IAttributeConfigurationElement. AThingOrNothing wraps the external
            // definition so that a missing key skips the element lookup.
            return ((IAttributeConfigurationElement)this.ArticleAttributeConfiguration.KeyAttributeDefinition).ExternalAttributeDefinition.AThingOrNothing()
                .TakeMaybe(key => this.modelProxy.Retrieve(modelledItem)
                        .Take(revitArticle => revitArticle.RevitElement)
                        .Take(type => RevitUtils.GetElementValue(type.Document, type, key))
                    );
        }
    }
}
