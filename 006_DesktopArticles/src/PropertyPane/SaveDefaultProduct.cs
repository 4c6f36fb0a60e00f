/*
 * Stores an edited attribute value on an article and, when that value is a product, asks the user
 * whether to apply the product to occurrences as well. The chosen option's IAssignProduct strategy
 * runs with the product, and on success a Notifier built from the mediator and module reports the
 * affected occurrence ids.
 */
using System;
using System.Linq;
using Desktop.Common.Dialogs;
using Desktop.Common.Dialogs.Product;
using Desktop.Common.MainViews;
using Desktop.Common.Occurrences;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.Extensions;
using Language = Languages.Language;

namespace Desktop.Articles.PropertyPane
{
    public class SaveDefaultProduct
    {
        private readonly Mediator scope;
        private readonly IPerspectiveModule module;
        private readonly ISqlExecuterWithParams executer;
        private readonly IChooseAnOptionFromDialog chooseAnOptionFromDialog;

        public SaveDefaultProduct(Mediator scope, IPerspectiveModule module, ISqlExecuterWithParams executer, IChooseAnOptionFromDialog chooseAnOptionFromDialog)
        {
            this.scope = scope;
            this.module = module;
            this.executer = executer;
            this.chooseAnOptionFromDialog = chooseAnOptionFromDialog;
        }

        public void Save(AttributeDefinition definition, Article article, object value)
        {
            // The value is stored before the product check, so any value that is not an IProduct
            // is saved without showing the dialog.
            article.SetValue(definition, value);

            var product = (value as IProduct);
            if (product == null) return;

            // The third entry has Cancelled set and a null Method, so Method is dereferenced only
            // for the first two entries.
            var assignProductOptions = new[]
            {
                new { Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL"), Cancelled = false, Method = (IAssignProduct) new AssignToAllOccurrencesOfItem(executer, article) },
                new { Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL_WITH_NO_PRODUCT"), Cancelled = false, Method = (IAssignProduct) new AssignToAllWithoutProductForItem(executer, article) },
                new { Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL_NONE"), Cancelled = true, Method = (IAssignProduct) null }
            };

            // Each option is offered as a pair of its description and the entry itself, and the
            // entry chosen is returned.
            var selected = chooseAnOptionFromDialog.Choose(
                GaltenixClient.Current.MainWindow,
                Language.GetLang("LANG_ASSIGN_PRODUCT_HEADER"),
                Language.GetLang("LANG_ASSIGN_PRODUCT_DESCRIPTION").FormatWith(article.NumberAndName),
                assignProductOptions.Select(x => Tuple.Create(x.Description, x)));

            if (selected.Cancelled)
                return;

            // An unsuccessful assignment sends no notification, but the article value set above
            // stays in place.
            var result = selected.Method.Assign(product);
            if (result.IsSuccessfull)
                new Notifier(scope, module).NotifyOccurrenceChanges(result.AffectedOccurrenceIds);
        }
    }
}
