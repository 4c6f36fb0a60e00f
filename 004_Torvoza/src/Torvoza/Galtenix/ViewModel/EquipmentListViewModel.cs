using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Data;
using AddIns;
using Desktop.Common.Registry;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.WCF;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.ViewModel
{
    using Language = Languages.Language;

    /// <summary>
    /// The planned-versus-designed equipment list the add-ins show (ArchiCAD palette, Revit room and
    /// model equipment): rows of <see cref="EquipmentViewModel"/>, the list options, the commands the
    /// rows offer and what all add-ins do alike (delete planned occurrences, open the list in the
    /// desktop client). Reading the model and writing to it is the add-in's part.
    /// </summary>
    public abstract class EquipmentListViewModel : ViewModelBase
    {
        private readonly Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider;
        private ItemFilter selectedItemFilter;
        private string progressText;
        private bool showOptions;
        private bool optionsHideSubFFE;
        private bool optionsHideNotToBeModeled;
        private DelegateCommand updateAllGaltenixCommand;

        protected EquipmentListViewModel(Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider)
        {
            this.getOccurrenceServiceProvider = getOccurrenceServiceProvider;
            this.Equipment = new ObservableCollection<ViewModelBase>();
            this.ItemFilters = ItemFilter.All;
        }

        /// <summary>
        /// The rows: <see cref="EquipmentViewModel"/>s, and whatever else an add-in lists under them.
        /// </summary>
        public ObservableCollection<ViewModelBase> Equipment { get; }

        public ObservableCollection<ItemFilter> ItemFilters { get; set; }

        /// <summary>
        /// Shows only the rows the filter lets through; the choice is kept for the next list.
        /// </summary>
        public virtual ItemFilter SelectedItemFilter
        {
            get
            {
                return this.selectedItemFilter;
            }
            set
            {
                this.selectedItemFilter = value;
                if (value != null)
                {
                    Registry.WriteString(Registry.Key.ModelEquipmentItemFilter, value.Type.ToString());
                }

                CollectionViewSource.GetDefaultView(this.Equipment).Filter = o => !(o is EquipmentViewModel row) || value == null || value.Show(row);
                this.OnPropertyChanged(nameof(this.SelectedItemFilter));
            }
        }

        public IAttributeConfigurationExtended ArticleAttributeConfiguration { get; set; }

        public IAttributeConfigurationExtended InstanceAttributeConfiguration { get; set; }

        public virtual IAttributeConfigurationExtended UniqueRoomAttributeConfiguration { get; protected set; }

        /// <summary>
        /// Hide the sub-items of items (read with the planned occurrences).
        /// </summary>
        public bool HideSubFFE
        {
            get { return Registry.ReadBoolean(Registry.Key.EquipmentOptionsHideSubArticles); }
            set { Registry.WriteBoolean(Registry.Key.EquipmentOptionsHideSubArticles, value); }
        }

        /// <summary>
        /// Hide the planned items that are not meant to be modelled.
        /// </summary>
        public bool HideNotToBeModeled
        {
            get { return Registry.ReadBoolean(Registry.Key.EquipmentOptionsHideNotToBeModeled); }
            set { Registry.WriteBoolean(Registry.Key.EquipmentOptionsHideNotToBeModeled, value); }
        }

        /// <summary>
        /// How the planned occurrences are read, from the list options.
        /// </summary>
        public LoadOccurrencesFilter LoadOccurrencesFilter =>
            (this.HideSubFFE ? LoadOccurrencesFilter.HideSubArticles : LoadOccurrencesFilter.None)
            | (this.HideNotToBeModeled ? LoadOccurrencesFilter.HideNotToBeModeled : LoadOccurrencesFilter.None);

        /// <summary>
        /// The options pane is open.
        /// </summary>
        public bool ShowOptions
        {
            get
            {
                return this.showOptions;
            }
            private set
            {
                this.showOptions = value;
                this.OnPropertyChanged(nameof(this.ShowOptions));
            }
        }

        public virtual bool ShowFilterInOptions => false;

        public virtual bool ShouldShowCloseButton => true;

        public Visibility RevitVisibility { get; set; }

        public string ProgressText
        {
            get
            {
                return this.progressText;
            }
            set
            {
                this.progressText = value;
                this.OnPropertyChanged(nameof(this.ProgressText));
            }
        }

        public bool IsCanceling { get; set; }

        public DelegateCommand RefreshCommand { get; set; }

        public DelegateCommand AddToGaltenixCommand { get; set; }

        public DelegateCommand DeleteFromGaltenixCommand { get; set; }

        public DelegateCommand ToggleOptionsCommand { get; set; }

        public DelegateCommand ToggleOptionsCommandCancel { get; set; }

        public DelegateCommand SelectEquipmentCommand { get; set; }

        public DelegateCommand OpenEquipmentListInGaltenixCommand { get; set; }

        public DelegateCommand SelectUniqueRoomAttributeConfigurationCommand { get; set; }

        public DelegateCommand SelectStandardRoomAttributeConfigurationCommand { get; set; }

        public DelegateCommand SelectArticleAttributeConfigurationCommand { get; set; }

        /// <summary>
        /// Writes the model state of every listed row to galteNix.
        /// </summary>
        public DelegateCommand UpdateAllGaltenixCommand =>
            this.updateAllGaltenixCommand ?? (this.updateAllGaltenixCommand = new DelegateCommand(
                o => this.UpdateAllGaltenix(this.Equipment.OfType<EquipmentViewModel>().ToList()),
                o => this.Equipment.OfType<EquipmentViewModel>().Any(vm => vm.CanAddToGaltenix || vm.CanUpdateGaltenix || vm.CanDeleteFromGaltenix || vm.CanCreateNewInGaltenix)));

        public abstract DelegateCommand SelectInstanceAttributeConfigurationCommand { get; }

        public abstract DelegateCommand UpdateGaltenixCommand { get; }

        public abstract string UpdateAllModelCommandLabel { get; }

        /// <summary>
        /// Where the add-in keeps the responsibilities of the items it lists.
        /// </summary>
        protected abstract Registry.IKey RegKeyArticleResponsibility { get; }

        /// <summary>
        /// Where new items are created and the listed items are read, with the attributes the
        /// list shows.
        /// </summary>
        protected abstract StorageArticle PlannedArticleStorage { get; }

        public abstract void SelectEquipment(object param);

        public abstract void AddToGaltenix(object param);

        protected abstract void UpdateAllGaltenix(IEnumerable<EquipmentViewModel> equipment);

        public abstract void RemoveItemFromEquipmentList(ViewModelBase item);

        /// <summary>
        /// The galteNix articles a list merges with the model: those of the planned occurrences and
        /// those whose key attribute holds one of the model's key values, read through
        /// <see cref="PlannedArticleStorage"/> (so with the list's responsibilities and attributes).
        /// </summary>
        protected IEnumerable<global::Domain.Article> GetGaltenixArticles(IEnumerable<object> keyValues, IEnumerable<IAmPlannedOccurrence> occurrences)
        {
            var keys = keyValues.Where(value => value != null).Distinct().ToList();
            var articleIds = occurrences.Where(o => o.ArticleId.HasValue).Select(o => o.ArticleId.Value).Distinct().ToList();
            var keyDefinition = this.ArticleAttributeConfiguration?.GaltenixAttributeKeyDefinition as Infrastructure.ORM.Attribute.DbAttributeDefinition;
            var filters = new List<Infrastructure.ORM.DbFilter>();
            if (keys.Any() && keyDefinition != null)
            {
                filters.Add(Infrastructure.ORM.DbFilter.In(keyDefinition, keys));
            }

            if (articleIds.Any())
            {
                filters.Add(Infrastructure.ORM.DbFilter.For<global::Domain.Article>(w => w.Where(a => a.Id).In(articleIds)));
            }

            // An empty filter would read every article: with nothing to look for there is nothing to read.
            return filters.Any()
                ? this.PlannedArticleStorage.LoadBy(Infrastructure.ORM.DbFilter.Or(filters.ToArray())).ToList()
                : new List<global::Domain.Article>();
        }

        /// <summary>
        /// Called when a row changed, for lists whose menu depends on the rows.
        /// </summary>
        public virtual void RefreshContextMenu()
        {
        }

        /// <summary>
        /// Deletes the occurrences of the row from its galteNix room. The row goes when nothing of
        /// it is left in the model either.
        /// </summary>
        public void DeleteFromGaltenix(object param)
        {
            var row = param as EquipmentViewModel;
            if (row?.Occurrences == null)
            {
                return;
            }

            var storage = this.getOccurrenceServiceProvider(this.InstanceAttributeConfiguration, this.LoadOccurrencesFilter);
            IEnumerable<IAmPlannedOccurrence> remaining;
            var deleted = storage.TryDeleteAll(row.Occurrences.Occurrences.ToList(), out remaining);
            row.Occurrences.SetOccurrences(remaining ?? Enumerable.Empty<IAmPlannedOccurrence>());
            if (!deleted)
            {
                MessageBox.Show(Language.GetLang("LANG_COULD_NOT_UPDATE_SOME_OF_THE_OCCURRENCES_IN_GALTENIX"), Language.GetLang("LANG_DELETE_FROM_GALTENIX"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            if (!row.HasModelObject && row.Occurrences.NumberOfOccurrences == 0)
            {
                this.RemoveItemFromEquipmentList(row);
                return;
            }

            row.Refresh();
        }

        /// <summary>
        /// Opens the room's equipment lists that hold the row's item in the desktop client (over its
        /// local pipe) with the item's occurrences selected, and brings the client to the front.
        /// </summary>
        public void OpenEquipmentListInGaltenix(object param)
        {
            var row = param as EquipmentViewModel;
            var listTypes = row?.Occurrences?.ListTypes.ToList() ?? new List<int>();
            if (!listTypes.Any())
            {
                MessageBox.Show(Language.GetLang("LANG_DID_NOT_FIND_ANY_EQUIPMENT_LIST_FOR_OCCURRENCE"), "galteNix");
                return;
            }

            var channelFactory = new ChannelFactory<IModelToDbWcfProxy>(new NetNamedPipeBinding(), new EndpointAddress("net.pipe://localhost/galteNix/BaseClient/RoomWindowManager"));
            try
            {
                var proxy = channelFactory.CreateChannel();
                int processId = -1;
                string message = string.Empty;
                foreach (int listType in listTypes)
                {
                    if (!proxy.OpenEquipmentWindowAndSelectOccurrences(row.Room.Id, listType, row.Article.Id, out processId, out message))
                    {
                        MessageBox.Show(message, "galteNix");
                        return;
                    }
                }

                channelFactory.Close();
                WpfUtil.SwitchToThisWindow(System.Diagnostics.Process.GetProcessById(processId).MainWindowHandle, true);
            }
            catch (EndpointNotFoundException)
            {
                MessageBox.Show("galteNix application is not open", "galteNix");
            }
            catch (CommunicationException)
            {
                MessageBox.Show("galteNix is not responding. Try to restart it.", "galteNix");
            }
            catch (TimeoutException)
            {
                MessageBox.Show("galteNix is not responding. Try to restart it.", "galteNix");
            }
        }

        /// <summary>
        /// Opens or closes the options pane. Closing with <paramref name="apply"/> reads the list
        /// again with the new options; closing without it puts the options back as they were.
        /// </summary>
        public void ToggleOptions(bool apply)
        {
            if (!this.ShowOptions)
            {
                this.optionsHideSubFFE = this.HideSubFFE;
                this.optionsHideNotToBeModeled = this.HideNotToBeModeled;
                this.ShowOptions = true;
                return;
            }

            this.ShowOptions = false;
            if (!apply)
            {
                this.HideSubFFE = this.optionsHideSubFFE;
                this.HideNotToBeModeled = this.optionsHideNotToBeModeled;
                this.OnPropertyChanged(string.Empty);
                return;
            }

            this.RefreshCommand?.Execute(null);
        }

        /// <summary>
        /// A choice of which rows the list shows.
        /// </summary>
        public class ItemFilter
        {
            public enum Types
            {
                /// <summary>Every row.</summary>
                All
            }

            public ItemFilter(Types type)
            {
                this.Type = type;
                this.Label = "All";
            }

            /// <summary>
            /// Every filter, in the order the list offers them (a new collection on each read).
            /// </summary>
            public static ObservableCollection<ItemFilter> All =>
                new ObservableCollection<ItemFilter>(Enum.GetValues(typeof(Types)).Cast<Types>().Select(type => new ItemFilter(type)));

            public Types Type { get; }

            public string Label { get; }

            public bool Show(EquipmentViewModel row) => true;

            public override string ToString() => this.Label;
        }
    }
}
