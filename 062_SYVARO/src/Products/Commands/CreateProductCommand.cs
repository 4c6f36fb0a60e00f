using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.ORM.Persistence;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using SYVARO.Articles.Dialogs.AddItem;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Property;
using SYVARO.Firms.Commands;
using SYVARO.Occurrences.ViewModels;
using SYVARO.Products.Services;
using Desktop.Common.Dialogs.Product;
using Frontend.WPF.Dialogs;
using Frontend.WPF;
using Infrastructure.Property.Model;
using Infrastructure.ORM;
using SYVARO.PropertyPane.Provider.DbParametricItem;
using Infrastructure.ORM.Property.Mapper;
using System.Windows;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Article = Domain.Article;

namespace SYVARO.Products.Commands
{
    /// <summary>
    /// Implementation of the data provider needed for the <see cref="PropertyDialog"/> to create a new product
    /// </summary>
    public class NewProductDialogDataProvider : SingleItemDialogDataProvider<Product>
    {
        /// <summary>
        /// The product that should be filled
        /// </summary>
        private readonly Product product;

        /// <summary>
        /// The scope used for all operations within this class
        /// </summary>
        private readonly Mediator scope;

        /// <summary>
        /// An initialized instance of <see cref="NewProductDialogDataProvider"/>
        /// </summary>
        /// <param name="item">The product that should be filled</param>
        /// <param name="scope">The scope used for all operations within this class</param>
        public NewProductDialogDataProvider(Product item, Mediator scope)
            : base(item, new ProductDisplayablePropertiesProvider(item), new Torvoza.Galtenix.Library.SqlExecuter())
        {
            this.product = item;
            this.scope = scope;
        }

        /// <summary>
        /// Builds a single group with the editable product fields in a fixed row order; Price and
        /// Currency share one row.
        /// </summary>
        public override IDisplayablePropertiesGroupCollection PropertiesGroupCollection
        {
            get
            {
                var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Product>();
                var dGroup = new DisplayablePropertiesGroup(mapper.GetProperty(x => x.Name).Category);
                dGroup.AddRow(mapper.GetProperty(x => x.Number));
                dGroup.AddRow(mapper.GetProperty(x => x.Name));
                dGroup.AddRow(mapper.GetProperty(x => x.ModelNumber));
                dGroup.AddRow(mapper.GetProperty(x => x.Make));
                var comment = mapper.GetProperty(x => x.Comment);
                comment.ControlType = ControlType.Memo;
                dGroup.AddRow(comment);
                dGroup.AddRow(mapper.GetProperty(x => x.Price), mapper.GetProperty(x => x.Currency));

                // Manufacturer and Supplier are set through commands bound to this product
                // instance rather than edited directly.
                dGroup.AddRow(new DisplayablePropertyBuilder<Product>().GetCommandAttribute<Firm>(x => x.Manufacturer, mapper,
                                Language.GetLang("LANG_MANUFACTURER"), Language.GetLang("LANG_PRODUCT"),
                                new SetManufacturerCommand(scope, product), i => i.Name));

                dGroup.AddRow(new DisplayablePropertyBuilder<Product>().GetCommandAttribute<Firm>(x => x.Supplier, mapper,
                                Language.GetLang("LANG_SUPPLIER"), Language.GetLang("LANG_PRODUCT"),
                                new SetProductSupplierCommand(scope, product), i => i.Name));

                var groupCollection = new DisplayablePropertiesGroupCollection();
                groupCollection.AddGroup(dGroup);
                return groupCollection;

            }
        }
    }

    /// <summary>
    /// Implementation of an command that creates a new product for an article and asks the user in which occurrences the product shall be used
    /// </summary>
    public abstract class CreateProductCommand : MidafenCommand
    {
        /// <summary>
        /// The assigne method to the occurrences based on a method
        /// </summary>
        public interface IAssignProductToOccurrencesOption
        {
            /// <summary>
            /// The displayed name of the option
            /// </summary>
            String Description { get; }

            /// <summary>
            /// The method to the selected option. Can be null (for close options)
            /// </summary>
            IAssignProduct Method { get; }
        }

        /// <summary>
        /// A scope based command based on an existing instance of <see cref="Mediator"/>
        /// </summary>
        protected CreateProductCommand(Mediator scope)
            : base(scope)
        {
        }

        /// <summary>
        /// Shows a new dialog to create a product
        /// </summary>
        public Product ShowNewProductDialog(Article selectedArticle)
        {
            // E.g. a localized header and an article label combine into "Header: Label".
            string title = "{0}: {1}".FormatWith(Language.GetLang("LANG_NEW_PRODUCT"), selectedArticle.Label);

            PropertyDialog dialog = new PropertyDialog();
            PropertyDialogViewModel viewModel = (PropertyDialogViewModel)dialog.DataContext;
            // The new product is linked to the article before the dialog is shown, so the editors
            // and validator see it.
            var product = new Product { Article = selectedArticle };
            var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Product>();
            var dataProv = new NewProductDialogDataProvider(product, Scope)
            {
                Title = title
            };
            viewModel.Load(dataProv, new ProductPropertyDialogValidator(mapper, DbItemMapperManager.GetInstance<Product>()));

            var dialogResult = new WpfUtilWrapper(Scope.Views.DialogOwner)
                .ShowDialog((Window)dialog, viewModel);

            // A false dialog result means the user cancelled; the edited product is then discarded
            // and nothing has been saved.
            if (!dialogResult) return null;
            return product;
        }

        private IDisplayablePropertiesGroupCollection DialogProperties(
            ItemPropertyMapper<Product> mapper, ProductDisplayablePropertiesProvider provider)
        {
            return DisplayablePropertiesGroupCollection.CreateFromDefinitions(
                        provider.GetAttributesForPropertyPane(mapper).Where(a => a.IsReadOnly == false));
        }
    }

    /// <summary>
    /// Implementation of open a new property dialog to create a product for a given article and ask the user in which occurrences the product shall be used
    /// </summary>
    public class CreateProductForArticleCommand : CreateProductCommand
    {
        /// <summary>
        /// A scope based command based on an existing instance of <see cref="Mediator"/>
        /// </summary>
        public CreateProductForArticleCommand(Mediator scope)
            : base(scope)
        {
        }

        /// <summary>
        /// The description of the command
        /// </summary>
        public override string Title
        {
            get { return Language.GetLang("LANG_NEW_PRODUCT"); }
        }

        public override bool CanExecute(object parameter)
        {
            var items = Scope.For<Article>().Selection.Get();
            // Requires exactly one selected article that is already stored and not read-only;
            // Execute relies on this when it takes the first selection.
            return items.Count == 1
                   && items.All(a => a.IsNew == false)
                   && items.All(a => a.IsReadOnly == false);
        }

        /// <summary>
        /// Executes the command with the selected article and no constraints
        /// </summary>
        /// <param name="parameter">the parameter is not used</param>
        public override void Execute(object parameter)
        {
            var selectedArticle = Scope.For<Article>().Selection.Get().First();

            Product product = ShowNewProductDialog(selectedArticle);
            if (product == null) return;

            ChooseAnOptionFromDialog chooseAnOptionFromDialog = new ChooseAnOptionFromDialog(Scope.Views.DialogOwner);
            chooseAnOptionFromDialog.Title = Language.GetLang("LANG_ASSIGN_PRODUCT_HEADER");
            chooseAnOptionFromDialog.MainDescription = Language.GetLang("LANG_ASSIGN_PRODUCT_DESCRIPTION").FormatWith(selectedArticle.NumberAndName);

            // The assignment options come first and a cancel option is appended last. Each method
            // is wrapped in a Func so the cancel entry can return null and share one anonymous
            // type with the others.
            var options = GetAssignProductOptions(new Torvoza.Galtenix.Library.SqlExecuter(), selectedArticle)
                .ToList()
                .Select(x => new { Cancelled = false, x.Description, GetMethod = new Func<IAssignProduct>(() => x.Method) })
                .Concat(
                    new[]
                    {
                                new
                                {
                                    Cancelled = true,
                                    Description = Language.GetLang("LANG_CANCEL"),
                                    GetMethod = new Func<IAssignProduct>(() => null)
                                }
                    }
                );
            var chosenOption = chooseAnOptionFromDialog.Choose(options.Select(x => Tuple.Create(x.Description, x)));


            // The product is saved only after the user picks a non-cancel option, so cancelling
            // the assignment choice leaves no new product in the database.
            if (!chosenOption.Cancelled)
            {
                DbItemPersister<Product> persister = new DbItemPersister<Product>(null);
                // When saving fails, no assignment and no notification follow.
                if (persister.Save(product) == false)
                    return;

                // Assign runs after Save, so the product is already stored when it is attached to
                // occurrences.
                var result = chosenOption.GetMethod().Assign(product);
                // On success the new product is announced first and then the affected occurrences
                // are refreshed.
                if (result.IsSuccessfull)
                {
                    var notifier = new Notifier(Scope);
                    notifier.NotifyProductChanges(product);
                    notifier.NotifyOccurrenceChanges(result.AffectedOccurrenceIds);
                }
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Creating a product requires article write permission for the current user.
            return new List<IStaticPermissionCheck>
                { new HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser) };
        }

        /// <summary>
        /// The options are yielded in display order: occurrences without a product, all
        /// occurrences, then none. This order differs from the dialog for default products.
        /// </summary>
        private IEnumerable<IAssignProductToOccurrencesOption> GetAssignProductOptions(ISqlExecuterWithParams sqlExecutor, Article article)
        {
            yield return new Option
            {
                Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL_WITH_NO_PRODUCT"),
                Method = new AssignToAllWithoutProductForItem(sqlExecutor, article)
            };
            yield return new Option
            {
                Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL"),
                Method = new AssignToAllOccurrencesOfItem(sqlExecutor, article)
            };
            // Choosing "none" still counts as a non-cancel option, so the product is saved even
            // though it is assigned to no occurrence.
            yield return new Option
            {
                Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL_NONE"),
                Method = new AssignToNone()
            };
        }

        /// <summary>
        /// An option to assign a product to occurrences
        /// </summary>
        private struct Option : IAssignProductToOccurrencesOption
        {
            /// <summary>
            /// The displayed name of the option
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// The method to the selected option
            /// </summary>
            public IAssignProduct Method { get; set; }
        }
    }
}
