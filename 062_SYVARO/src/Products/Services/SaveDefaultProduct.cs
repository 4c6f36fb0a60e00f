using System;
using System.Linq;
using Desktop.Common.Notification;
using Domain;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Language;
using Infrastructure.Extensions;

namespace SYVARO.Products.Services
{
    /// <summary>
    /// Implementation to add a product to the database as default product to article
    /// </summary>
    public class SaveDefaultProduct
    {
        /// <summary>
        /// Saves the given product as default product to article
        /// </summary>
        /// <param name="definition">The definition of the property on the value the occurrence has to change</param>
        /// <param name="article">The article that has to be changed</param>
        /// <param name="value">The product as new default product</param>
        public void Save(AttributeDefinition definition, Article article, object value)
        {
            // The value is stored on the article before any dialog is shown, so it stays set
            // whichever option the user picks afterwards.
            article.SetValue(definition, value);

            var product = value as IProduct;
            // Values that are not products, including null, only update the article and never open
            // the assignment dialog.
            if (product == null)
                return;

            Mediator scope = Mediator.Instance;

            ChooseAnOptionFromDialog chooseAnOptionFromDialog = new ChooseAnOptionFromDialog(Mediator.Instance.Views.DialogOwner);
            chooseAnOptionFromDialog.Title = Language.GetLang("LANG_ASSIGN_PRODUCT_HEADER");
            chooseAnOptionFromDialog.MainDescription = Language.GetLang("LANG_ASSIGN_PRODUCT_DESCRIPTION").FormatWith(article.NumberAndName);

            // The options are shown in this order: all occurrences, only occurrences without a
            // product, then none. The last one carries no method and is marked as cancelled.
            var options = new[]
            {
                new
                {
                    Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL"),
                    Cancelled = false,
                    Method = new AssignToAllOccurrencesOfItem(new Torvoza.Galtenix.Library.SqlExecuter(), article) as IAssignProduct
                },
                new
                {
                    Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL_WITH_NO_PRODUCT"),
                    Cancelled = false,
                    Method = new AssignToAllWithoutProductForItem(new Torvoza.Galtenix.Library.SqlExecuter(), article) as IAssignProduct
                },
                new
                {
                    Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL_NONE"),
                    Cancelled = true,
                    Method = null as IAssignProduct
                }
            };
            // Each option object itself is passed as the tuple's second item, so the chosen entry
            // comes back with its Cancelled flag and Method intact.
            var chosenOption = chooseAnOptionFromDialog.Choose(options.Select(x => Tuple.Create(x.Description, x)));

            // Cancelled options carry a null Method, so the flag must be checked before Assign is
            // called.
            if (!chosenOption.Cancelled)
            {
                var result = chosenOption.Method.Assign(product);
                // Occurrence lists are refreshed only after a successful assignment; the product
                // itself is not announced here.
                if (result.IsSuccessfull)
                {
                    var notifier = new Notifier(scope);
                    notifier.NotifyOccurrenceChanges(result.AffectedOccurrenceIds);
                }
            }
        }
    }
}
