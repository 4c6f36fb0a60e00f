/*
 * List pane showing the contacts of the currently selected firm, sorted by first and then last
 * name. It listens to firm and contact selection. A firm change reloads the rows filtered to the
 * first selected firm, or clears them when nothing is selected. A contact change only refreshes
 * the context menu. OnShown replays the current firm selection so the pane is populated when it
 * appears. The context menu is rebuilt on every read, so each Notify on ContextMenuItems yields
 * commands for the current selection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Common;
using Desktop.Common.ContextMenus;
using Desktop.Common.Lists;
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using SYVARO.Firms.Commands;
using SYVARO.Firms.Services;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using IUser = Domain.IUser;

namespace SYVARO.Firms.ViewModels
{
    public class FirmContactsListViewModel : ListViewModel<FirmContact>
    {
        private readonly IUser user;
        private readonly ISqlExecuter sqlExecuter;

        private Firm _firm;

        public FirmContactsListViewModel(
            Mediator scope,
            IUser user,
            ParametricItemListConfiguration configuration,
            ISqlExecuter sqlExecuter) : base(scope, configuration, ProjectBase.CurrentInstance, new SqlExecuter())
        {
            // The base list receives its own new SqlExecuter, while this injected one is passed
            // only to DeleteFirmContactCommand.
            this.sqlExecuter = sqlExecuter;
            this.user = user;

            var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<FirmContact>();

            SelectionEventHandler.Add<Firm>(OnSelectedFirmChanged);
            SelectionEventHandler.Add<FirmContact>(OnSelectedFirmContactChanged);
            
            // Sorting is ascending by first name, with ties broken by last name, e.g. two "Anna"
            // contacts are ordered by their last names.
            SortDescription = new SortDescriptionCollection()
            {
                new SortDescription(mapper.GetProperty(x => x.FirstName).StringId, ListSortDirection.Ascending),
                new SortDescription(mapper.GetProperty(x => x.LastName).StringId, ListSortDirection.Ascending),
            };

            // Called after the handlers and sort order are set up.
            Initialize();
        }

        public override string PaneName
        {
            get { return Language.GetLang("LANG_CONTACT_PERSON"); }
        }

        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // A new provider and new command instances are created on each get, reflecting the
                // items selected at that moment.
                return new ContextMenuItemsProvider(Selection.SelectedItems)
                    .AddAlways(new CreateFirmContactCommand(Scope, new CreateFirmContactDialogService(Scope.Views.DialogOwner)))
                    .Add(new DeleteFirmContactCommand(Scope, user, sqlExecuter))
                    .GetMenuItems();

            }
        }

        protected override void OnShown()
        {
            base.OnShown();
            // Reads the current firm selection directly, because selection events raised while the
            // pane was hidden would otherwise leave it stale.
            OnSelectedFirmChanged(Scope.For<Firm>().Selection.Get());
        }

        protected override void OnUnsubscribeFromEvents()
        {
            // Removes the registered Firm and FirmContact selection handlers, which matches the
            // two added in the constructor.
            SelectionEventHandler.RemoveAllHandlersFor<Firm>();
            SelectionEventHandler.RemoveAllHandlersFor<FirmContact>();
        }

        protected override void SetInitialDefaultColumns(Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<FirmContact> columnBuilder)
        {
            columnBuilder.SetDefaultColumn(x => x.FirstName);
            columnBuilder.SetDefaultColumn(x => x.LastName);
            columnBuilder.SetDefaultColumn(x => x.Position);
            columnBuilder.SetDefaultColumn(x => x.EmailAddress);
            columnBuilder.SetDefaultColumn(x => x.CellPhoneNumber);
        }

        private void OnSelectedFirmChanged(IList<Firm> selectedFirms)
        {
            List<Firm> selectedFirmList = selectedFirms.ToList();
            // With no firm selected, the rows are cleared, but _firm keeps its previous value.
            if (!selectedFirmList.Any())
            {
                ClearList();

                Notify(() => Title);
                Notify(() => ContextMenuItems);
                return;
            }

            // If several firms are selected, only the first is used, e.g. selecting firms A and B
            // shows only A's contacts.
            _firm = selectedFirmList.FirstOrDefault();
            Notify(() => Title);
            // Loads only contacts whose Firm equals the chosen firm.
            Load(DbFilter
                .For<FirmContact>(f => f
                .Where(c => c.Firm).IsEqualTo(_firm)
                ));
            Notify(() => ContextMenuItems);


        }

        /// <summary>
        /// Contact selection does not reload anything; it only lets bindings re-read the menu so
        /// delete matches the selection.
        /// </summary>
        private void OnSelectedFirmContactChanged(IList<FirmContact> selectedFirmContacts)
        {
            Notify(() => ContextMenuItems);
        }
    }
}
