/*
 * Pane listing firms, loaded once at construction with a filter that matches all rows and sorted
 * by name. The pane cannot be closed. It listens only to firm selection, and then only to refresh
 * its context menu. The menu is rebuilt on every read with an always-present create command and a
 * delete command given the current selection. The injected SQL executor goes to the delete
 * command, while the base list gets its own new one.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Desktop.Common;
using Desktop.Common.ContextMenus;
using Desktop.Common.Lists;
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using SYVARO.Firms.Commands;
using SYVARO.Firms.Services;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using IUser = Domain.IUser;

namespace SYVARO.Firms.ViewModels
{
    public class FirmListViewModel : ListViewModel<Firm>
    {
        private readonly IUser user;
        private readonly ISqlExecuter sqlExecuter;

        public FirmListViewModel(
            Mediator scope,
            IUser user,
            ParametricItemListConfiguration configuration,
            ISqlExecuter sqlExecuter) : base(scope, configuration, ProjectBase.CurrentInstance, new SqlExecuter())
        {
            this.sqlExecuter = sqlExecuter;
            this.user = user;
            
            SelectionEventHandler.Add<Firm>(OnSelectedFirmChanged);

            // Sorted ascending by firm name only.
            SortDescription = new SortDescriptionCollection()
            {
                new SortDescription(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Firm>().GetProperty(x => x.Name).StringId, ListSortDirection.Ascending),
            };

            // This pane cannot be closed by the user.
            CanClosePane = false;
            Initialize();
            // string.Format("true") just yields "true", so the filter matches every firm; this is
            // the only load call shown.
            Load(new DbFilter(string.Format("true")));
        }

        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                return new ContextMenuItemsProvider(Selection.SelectedItems)
                    .AddAlways(new CreateFirmCommand(Scope, new CreateFirmDialogService(Scope.Views.DialogOwner)))
                    .Add(new DeleteFirmCommand(Scope, user, sqlExecuter))
                    .GetMenuItems();

            }
        }

        public override string PaneName
        {
            get { return Language.GetLang("LANG_COMPANY"); }
        }

        protected override void OnUnsubscribeFromEvents()
        {
            // Drops the Firm selection handler added in the constructor.
            SelectionEventHandler.RemoveAllHandlersFor<Firm>();
        }

        protected override void SetInitialDefaultColumns(Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Firm> columnBuilder)
        {
            columnBuilder.SetDefaultColumn(x => x.Name);
            columnBuilder.SetDefaultColumn(x => x.OfficeAddress);
            columnBuilder.SetDefaultColumn(x => x.Country);
        }

        /// <summary>
        /// Selection does not reload the list; it only refreshes the context menu.
        /// </summary>
        private void OnSelectedFirmChanged(IList<Firm> selectedFirms)
        {
            Notify(() => ContextMenuItems);
        }
    }
}
