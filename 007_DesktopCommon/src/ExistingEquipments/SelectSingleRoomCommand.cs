/*
 * Lets the user choose one occurrence of the current article in a single-selection dialog. The
 * chosen occurrence's quantity id is copied onto the equipment item, and its room is returned to
 * the calling button. The list is sorted by room function number, shows five default columns, and
 * is narrowed by base filters plus optional search text. ExecuteCore stores the button, builds the
 * list parameters and shows the dialog modally. The dialog then calls SetSelectedOccurrence, which
 * relies on that stored button.
 */
using Desktop.Common.Commands;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Dialogs.EntitySelection.Single;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using System;
using System.Linq;

namespace Desktop.Common.ExistingEquipments
{
    public class SelectSingleRoomCommand : DesktopCommand
    {
        private readonly GetMainWindow getMainWindow;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        /// <summary>
        /// This is evaluated only when the command executes, so it returns the article current at
        /// that moment.
        /// </summary>
        private readonly Func<Article> currentArticle;
        private readonly Func<IColumnBuilder<Occurrence>> createColumnBuilder;
        /// <summary>
        /// This is the equipment item that SetSelectedOccurrence writes the quantity id into. If it
        /// is null, a selection changes nothing.
        /// </summary>
        private readonly ExistingEquipment item;
        private readonly IListExporter listExporter;
        private GuiElementButton currentParameter;

        public SelectSingleRoomCommand(
            Mediator scope,
            GetMainWindow getMainWindow,
            IDbItemBuilderFactory builderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            Func<Article> currentArticle,
            Func<IColumnBuilder<Occurrence>> createColumnBuilder,
            ExistingEquipment item,
            IListExporter listExporter)
            : base(scope)
        {
            this.getMainWindow = getMainWindow;
            this.builderFactory = builderFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.currentArticle = currentArticle;
            this.createColumnBuilder = createColumnBuilder;
            this.item = item;
            this.listExporter = listExporter;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_SELECT_ROOMS"); }
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        protected override void ExecuteCore(object parameter)
        {
            // A null delegate and a null article both return here, before the button is stored or
            // any dialog opens.
            var article = this.currentArticle?.Invoke();
            if (article == null)
            {
                return;
            }

            // The button is stored before the dialog opens, because SetSelectedOccurrence has no
            // other way to reach it.
            this.currentParameter = (GuiElementButton)parameter;
            var parameters = new ItemListParameters<Occurrence>(this.propertyMapperFactory.Get<Occurrence>())
                .SortBy(this.propertyMapperFactory.Get<Occurrence>().GetRelatedMapper(x => x.Room).GetProperty(x => x.RoomFunctionNumber))
                .DefaultColumns(
                    cb =>
                    {
                        // Both room columns reach through the Room relation of the occurrence; the
                        // other three columns are the occurrence's own properties.
                        cb.SetDefaultColumn<Room, string>(o => o.Room, a => a.RoomFunctionNumber, 100);
                        cb.SetDefaultColumn<Room, string>(o => o.Room, a => a.Name, 180);
                        cb.SetDefaultColumn(o => o.NetQuantity, 80);
                        cb.SetDefaultColumn(o => o.Quantity, 80);
                        cb.SetDefaultColumn(o => o.Priority.Priority, 80);
                    })
                .SearchFilter(
                    searchText =>
                    {
                        var mapper = this.propertyMapperFactory.Get<Occurrence>();
                        // The base filters restrict the list to occurrences of this article that
                        // have a quantity, a net quantity above zero, and a permission level below
                        // NoAccess (occurrences the user may see).
                        DbFilter byArticle = DbFilter.For<Occurrence>(w => w.Where(i => i.ArticleId).IsEqualTo(article.Id));
                        DbFilter quantityCheck = DbFilter.For<Occurrence>(w => w.Where(i => i.QuantityId).IsNotNull());
                        DbFilter hasValidPermission = DbFilter.For<Occurrence>(w => w.Where(x => x.UserPermission).IsLessThan(PermissionLevel.NoAccess));
                        // This is a raw SQL fragment on the net_quantity column, matching the
                        // NetQuantity > 0 test that CreateExistingEquipmentCommand applies in
                        // memory.
                        DbFilter quantity = new DbFilter("net_quantity > 0");

                        // A null or empty search returns only the four base filters, AND-ed
                        // together.
                        if (string.IsNullOrEmpty(searchText))
                        {
                            return byArticle.And(hasValidPermission).And(quantity).And(quantityCheck);
                        }

                        var articleMapper = mapper.GetRelatedMapper(x => x.Article);

                        // Searching "ab" builds the pattern "%ab%" and matches it with ILIKE,
                        // PostgreSQL's case-insensitive LIKE. It is compared against the
                        // occurrence classification number and the article's classification
                        // number, number, name and BimId. Any one match is enough, but all base
                        // filters must still hold.
                        return byArticle.And(hasValidPermission).And(quantity).And(quantityCheck)
                            .And(
                                new DbFilter(new DbFilterAttribute(mapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", "%{0}%".FormatWith(searchText)))
                                    .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", "%{0}%".FormatWith(searchText))))
                                    .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.Number), "ILIKE", "%{0}%".FormatWith(searchText))))
                                    .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.Name), "ILIKE", "%{0}%".FormatWith(searchText))))
                                    .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.BimId), "ILIKE", "%{0}%".FormatWith(searchText)))));
                    });
            var view = (System.Windows.Window)new SingleSuggestionDialogViewModel<Occurrence>(
                this.getMainWindow(),
                parameters,
                this.SetSelectedOccurrence,
                this.createColumnBuilder(),
                this.builderFactory,
                this.listExporter,
                "existing-article-choose-occurrence",
                Language.GetLang("LANG_SELECT_OCCURRENCE")).View;
            // ShowDialog blocks until the dialog closes. The user's choice arrives earlier,
            // through the SetSelectedOccurrence callback.
            view.ShowDialog();
        }

        private void SetSelectedOccurrence(Occurrence occurrence)
        {
            // Nothing is written when the occurrence is null, has no quantity id, or there is no
            // item. In that case the button receives no result.
            if ((occurrence == null || occurrence.QuantityId == null) || this.item == null)
            {
                return;
            }

            // The quantity id goes onto the item, while the button receives the occurrence's room
            // as its result.
            this.item.QuantityId = occurrence.QuantityId.Value;
            this.currentParameter.SetCommandResult(occurrence.Room);
        }
    }
}
