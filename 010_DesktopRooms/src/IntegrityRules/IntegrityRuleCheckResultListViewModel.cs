/*
 * Lists integrity rule check results, each pairing a room field with an article field, and opens
 * related dialogs for the selected row. The constructor builds a fixed set of grid columns, the
 * close command and three toolbar buttons; Load then wraps the results, sets the title and raises
 * change notifications. Toolbar buttons and context menu items call the same three handlers, and
 * each handler returns at once when no row is selected. Two handlers publish room dialog requests
 * on the global messenger and one opens the article dialog. Setting SelectedResultVm raises a
 * change notice for ContextMenuItems, which is rebuilt on every read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Desktop.Common.Dialogs;
using Desktop.Common.Events;
using Domain;
using Domain.Services.EquipmentLists;
using Domain.Services.IntegrityRules;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using static Frontend.Infrastructure.Notification.Messenger;
using Frontend.WPF.ViewModel;

namespace Desktop.Rooms.IntegrityRules
{
    public class IntegrityRuleCheckResultListViewModel : ViewModelBase
    {
        private readonly IOpenArticleDialog openArticleDialog;
        private readonly IColumnBuilder columnBuilder;
        private readonly IEquipmentListService equipmentListService;
        /// <summary>
        /// Backing field for SelectedResultVm; null while no row is selected.
        /// </summary>
        private IntegrityRuleCheckResultViewModel selectedResultVm;

        public IntegrityRuleCheckResultListViewModel(IOpenArticleDialog openArticleDialog, IColumnBuilder columnBuilder, IEquipmentListService equipmentListService)
        {
            this.openArticleDialog = openArticleDialog;
            this.columnBuilder = columnBuilder;
            this.equipmentListService = equipmentListService;

            // The command calls Close on this view model; the command parameter is not used.
            this.CloseCommand = new DelegateCommand(o => this.Close());

            // Stays empty until Load sets it.
            this.Title = string.Empty;

            CreateColumnDefinitions();

            ToolbarButtonVms = this.CreateToolbarButtons();
        }

        /// <summary>
        /// Null until Load runs, then one wrapper per input result, in input order.
        /// </summary>
        public IList<IntegrityRuleCheckResultViewModel> ResultVms { get; private set; }

        public DelegateCommand CloseCommand { get; }

        public string Title { get; private set; }

        public IColumnManager ColumnDefinitions { get; private set; }

        public IList<SimpleToolbarButtonViewModel> ToolbarButtonVms { get; }

        /// <summary>
        /// Not cached: each read builds new menu items for the current selection.
        /// </summary>
        public IList<ContextMenuItemViewModel> ContextMenuItems => this.CreateContextMenuItems();


        public IntegrityRuleCheckResultViewModel SelectedResultVm
        {
            get => this.selectedResultVm;
            set
            {
                this.selectedResultVm = value;
                // Because ContextMenuItems is computed on each read, this notice makes the view
                // read it again and get items for the new selection, or an empty list once the
                // selection is null.
                Notify(() => this.ContextMenuItems);
            }
        }

        /// <summary>
        /// Must be called to fill the list; results must not be null, since Select on null throws
        /// ArgumentNullException.
        /// </summary>
        public void Load(bool checkForOverSpecified, IList<IntegrityRuleCheckResult> results)
        {
            // The columns were already built in the constructor; this notice makes a bound view
            // read them.
            Notify(() => this.ColumnDefinitions);

            this.ResultVms = results.Select(result => new IntegrityRuleCheckResultViewModel(result)).ToList();

            // True gives the localized "overprogrammed" title, false gives "underprogrammed".
            this.Title = checkForOverSpecified ? Languages.Language.GetLang("LANG_OVERPROGRAMMED") : Languages.Language.GetLang("LANG_UNDERPROGRAMMED");

            // These properties have private setters without their own notification, so a bound
            // view sees the new values only through these calls.
            Notify(() => this.ResultVms);
            Notify(() => this.CloseCommand);
            Notify(() => this.Title);
        }

        private void CreateColumnDefinitions()
        {
            // Eight text columns, all included and in the group "Rule", each named after a string
            // property of IntegrityRuleCheckResultViewModel, with widths from 100 to 250; RoomId,
            // ArticleId and Severity get no column.
            this.columnBuilder.SetDefaultColumns(
              new[]
              {
                new GridListColumnDefinition("RoomFunctionNumber", Languages.Language.GetLang("LANG_ROOM"), ListViewColumnDataFormat.Text, 100, ListViewColumnIncludeOption.Default) { IsIncluded = true, GroupName = "Rule" },
                new GridListColumnDefinition("RoomName", Languages.Language.GetLang("LANG_NAME"), ListViewColumnDataFormat.Text, 150, ListViewColumnIncludeOption.Default) { IsIncluded = true, GroupName = "Rule" },
                new GridListColumnDefinition("RdsField", Languages.Language.GetLang("LANG_RFP_FIELD"), ListViewColumnDataFormat.Text, 250, ListViewColumnIncludeOption.Default) { IsIncluded = true, GroupName = "Rule" },
                new GridListColumnDefinition("RdsFieldValue", Languages.Language.GetLang("LANG_VALUE"), ListViewColumnDataFormat.Text, 100, ListViewColumnIncludeOption.Default) { IsIncluded = true, GroupName = "Rule" },
                new GridListColumnDefinition("ArticleNumber", Languages.Language.GetLang("LANG_ARTICLE"), ListViewColumnDataFormat.Text, 100, ListViewColumnIncludeOption.Default) { IsIncluded = true, GroupName = "Rule" },
                new GridListColumnDefinition("ArticleName", Languages.Language.GetLang("LANG_NAME"), ListViewColumnDataFormat.Text, 150, ListViewColumnIncludeOption.Default) { IsIncluded = true, GroupName = "Rule" },
                new GridListColumnDefinition("ArticleField", Languages.Language.GetLang("LANG_ARTICLE_FIELD"), ListViewColumnDataFormat.Text, 250, ListViewColumnIncludeOption.Default) { IsIncluded = true, GroupName = "Rule" },
                new GridListColumnDefinition("ArticleFieldValue", Languages.Language.GetLang("LANG_VALUE"), ListViewColumnDataFormat.Text, 100, ListViewColumnIncludeOption.Default) { IsIncluded = true, GroupName = "Rule" },

              });

            // The column manager is created under this class's name, after the default columns
            // above have been set.
            this.ColumnDefinitions = this.columnBuilder.CreateColumnManager(nameof(IntegrityRuleCheckResultListViewModel));
        }

        private IList<ContextMenuItemViewModel> CreateContextMenuItems()
        {
            // With no selection the menu is empty, so none of the handlers can be reached from it.
            if (this.SelectedResultVm == null)
            {
                return new List<ContextMenuItemViewModel>();
            }
            var menuItems = new List<ContextMenuItemViewModel>();

            // The menu uses the same three handlers as the toolbar, so both act the same way.
            var openDialogByRdsCommand = new DelegateCommand(this.OnOpenRdsDialog);
            var openDialogByRdsMenuItem = new ContextMenuItemViewModel(Languages.Language.GetLang("LANG_OPEN_RDS"), openDialogByRdsCommand);

            menuItems.Add(openDialogByRdsMenuItem);

            var openDialogByArticleCommand = new DelegateCommand(this.OnOpenItemDialog);
            var openDialogByArticleMenuItem = new ContextMenuItemViewModel(Languages.Language.GetLang("LANG_ARTICLE"), openDialogByArticleCommand);

            menuItems.Add(openDialogByArticleMenuItem);

            var openEquipmentListDialogCommand = new DelegateCommand(this.OnOpenItemsInRoomDialog);
            var openEquipmentListDialogMenuItem = new ContextMenuItemViewModel(Languages.Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), openEquipmentListDialogCommand);

            menuItems.Add(openEquipmentListDialogMenuItem);
            return menuItems;
        }

        /// <summary>
        /// Built once in the constructor; each button takes an icon key that
        /// SimpleToolbarButtonViewModel looks up when its image is read.
        /// </summary>
        private IList<SimpleToolbarButtonViewModel> CreateToolbarButtons()
        {
            return new List<SimpleToolbarButtonViewModel>
                       {
                           new SimpleToolbarButtonViewModel(Languages.Language.GetLang("LANG_OPEN_RDS"), new DelegateCommand(this.OnOpenRdsDialog), "RdsIcon"),
                           new SimpleToolbarButtonViewModel(Languages.Language.GetLang("LANG_ARTICLE"), new DelegateCommand(this.OnOpenItemDialog), "ArticleIcon"),
                           new SimpleToolbarButtonViewModel(Languages.Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), new DelegateCommand(this.OnOpenItemsInRoomDialog), "EquipmentListIcon")
                       };
        }

        /// <summary>
        /// Toolbar buttons always report themselves as enabled, so this guard is what stops a click
        /// when no row is selected.
        /// </summary>
        private void OnOpenRdsDialog(object param)
        {
            if (this.SelectedResultVm == null)
            {
                return;
            }
            // Asks, through the global messenger, for the dialog of the result's room to open on
            // its RDS tab.
            GlobalMessenger.Publish(new RequestRoomDialogById<Room>(this.SelectedResultVm.RoomId, dialogType: RoomDialogTabType.RDS));
        }

        private void OnOpenItemDialog(object param)
        {
            if (this.SelectedResultVm == null)
            {
                return;
            }

            // Opens the article dialog for the result's article with two commands whose actions do
            // nothing.
            this.openArticleDialog.Open(this.SelectedResultVm.ArticleId, new DelegateCommand(o => { }), new DelegateCommand(o => { }));
        }

        private void OnOpenItemsInRoomDialog(object param)
        {
            if (this.SelectedResultVm == null)
            {
                return;
            }

            // Looks up the first equipment list in the result's room that holds the result's
            // article.
            var firstEquipmentListContainingArticleId = this.equipmentListService.GetFirstEquipmentListsContainingArticle(this.SelectedResultVm.RoomId, this.SelectedResultVm.ArticleId);

            // Any zero or negative result becomes 0, so -1 becomes 0, while a positive list id
            // such as 42 passes through unchanged.
            if (firstEquipmentListContainingArticleId <= 0)
            {
                firstEquipmentListContainingArticleId = 0;
            }

            // Opens the room dialog on its equipment list tab and passes the list id from above as
            // the secondary item.
            GlobalMessenger.Publish(new RequestRoomDialogById<Room>(this.SelectedResultVm.RoomId, dialogType: RoomDialogTabType.EquipmentList, secondaryItemId: firstEquipmentListContainingArticleId));
        }
    }
}
