/*
 * Edits the list of occurrences that one room holds for one equipment list type, and its room
 * note. Load asks about unsaved work, then LoadData fetches the room, note, copy options, room
 * equipment type and occurrences. Edits stay in memory until PerformSave writes them: new rows go
 * into addedOccurrences, saved rows marked for deletion go into deletedOccurrences, and changed
 * rows report HasChanges. Handlers on the occurrence collection, on each row and on the selection
 * all go through RaiseHasChanges, which refreshes the derived flags and command states. Save, copy
 * and drop operations use Room, so LoadData must have run first.
 */
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.DragAndDrop;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Language;
using System;
using System.Linq;
using System.Windows;
using SYVARO.Finishes.Copy;
using SYVARO.Finishes.Reports;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;

namespace SYVARO.Finishes
{
    public class ViewModel : ViewModelBase, INeedDbAttributeDefinitions, IDroppableCollection
    {
        /// <summary>
        /// Rows created since the last save or cleanup and not yet stored. PerformSave stores them,
        /// and DeleteOccurrences drops a row from here when the user deletes it before saving.
        /// </summary>
        private readonly List<IOccurrenceViewModel> addedOccurrences;
        private readonly ICategoryGroups categoryGroups;
        private readonly IDialogService dialogService;
        /// <summary>
        /// Stored rows marked IsDeleted and waiting for PerformSave. UndoDelete takes rows back
        /// out, and Cleanup empties the list.
        /// </summary>
        private readonly List<IOccurrenceViewModel> deletedOccurrences;
        private readonly IRoomEquipmentTypes roomEquipmentTypes;
        private readonly IRooms rooms;
        private readonly IUser user;
        private readonly IReportManager reportManager;
        private readonly ICopyItemsFrom copyItemsFrom;
        private readonly ICopyItemsTo copyItemsTo;
        private ICommand deleteAllCommand;
        private ICommand deleteSelectedCommand;
        private ICommand saveCommand;
        private ICommand undoDeleteCommand;
        private ShowItemDetailsCommand showItemDetailsCommand;
        private EquipmentListType equipmentListType;
        private string note;
        private ObservableCollection<IOccurrenceViewModel> occurrences;
        /// <summary>
        /// The note as loaded or as last saved. HasChanges compares the editable note against it.
        /// </summary>
        private string originalNote;
        private ObservableCollection<IOccurrenceViewModel> selectedOccurrences;
        private DelegateCommand nextCommand;
        private DelegateCommand prevCommand;
        private DelegateCommand closeCommand;
        private bool showNote;
        private RoomEquipmentType roomEquipmentType;

        /// <summary>
        /// Only the Id of the equipmentListType argument is used: the instance kept is fetched
        /// again from equipmentListTypes. Occurrences stays null until LoadData runs.
        /// </summary>
        public ViewModel(IRooms rooms, IRoomOccurrences roomOccurrences, IRoomEquipmentTypes roomEquipmentTypes, EquipmentListType equipmentListType, IEquipmentListTypes equipmentListTypes, IUser user, ICategoryGroups categoryGroups, IDialogService dialogService, IReportManager reportManager, ICopyItemsFrom copyItemsFrom, ICopyItemsTo copyItemsTo)
        {
            this.rooms = rooms;
            RoomOccurrences = roomOccurrences;
            this.roomEquipmentTypes = roomEquipmentTypes;
            EquipmentListType = equipmentListTypes.GetById(equipmentListType.Id);
            this.user = user;
            this.categoryGroups = categoryGroups;
            this.dialogService = dialogService;
            this.reportManager = reportManager;
            this.copyItemsFrom = copyItemsFrom;
            this.copyItemsTo = copyItemsTo;
            Categories = categoryGroups.GetCategories(this.equipmentListType);
            SelectedOccurrences = new ObservableCollection<IOccurrenceViewModel>();
            addedOccurrences = new List<IOccurrenceViewModel>();
            deletedOccurrences = new List<IOccurrenceViewModel>();
            CloseCommand = new DelegateCommand(o => Close(), p => AskToSave());
            CopyOptions = new ObservableCollection<CopyTypes>();
        }

        public IRoomOccurrences RoomOccurrences { get; private set; }
        public IEnumerable<EquipmentListCategory> Categories { get; private set; }

        public AbstractRoom Room { get; set; }

        public RoomEquipmentType RoomEquipmentType
        {
            get { return roomEquipmentType; }
            set
            {
                if (roomEquipmentType == value) return;
                roomEquipmentType = value;
                Notify("RoomEquipmentType");
                // EquipmentListType is notified as well so bindings that reach it through the room
                // equipment type refresh.
                Notify(() => EquipmentListType);
            }
        }

        public EquipmentListType EquipmentListType
        {
            get { return equipmentListType; }
            private set
            {
                if (equipmentListType == value) return;
                equipmentListType = value;
                Notify("EquipmentListType");
            }
        }

        public ICategoryGroups CategoryGroups { get { return categoryGroups; } }

        /// <summary>
        /// The setter has no equality check and raises no "Note" notification of its own. It only
        /// refreshes HasChanges and its dependents, and LoadData notifies Note explicitly.
        /// </summary>
        public string Note
        {
            get { return note; }
            set
            {
                note = value;
                RaiseHasChanges();
            }
        }

        public bool ShowNote
        {
            get { return showNote; }
            set
            {
                showNote = value;
                Notify("ShowNote");
            }
        }

        public ObservableCollection<IOccurrenceViewModel> SelectedOccurrences
        {
            get { return selectedOccurrences; }
            set
            {
                if (selectedOccurrences == value) return;

                if (selectedOccurrences != null)
                    selectedOccurrences.CollectionChanged -= SelectedOccurrencesCollectionChanged;

                selectedOccurrences = value;
                selectedOccurrences.CollectionChanged += SelectedOccurrencesCollectionChanged;

                Notify("SelectedOccurrences");
            }
        }
        public DelegateCommand GoNextCommand
        {
            get { return nextCommand; }
            set
            {
                nextCommand = value;
                Notify("GoNextCommand");
            }
        }

        public DelegateCommand GoPrevCommand
        {
            get { return prevCommand; }
            set
            {
                prevCommand = value;
                Notify("GoPrevCommand");
            }
        }
        public DelegateCommand CloseCommand
        {
            get { return closeCommand; }
            set
            {
                closeCommand = value;
                Notify("CloseCommand");
            }
        }

        /// <summary>
        /// Stays false until LoadData has set Room and RoomEquipmentType. After that it needs both
        /// edit permission on the list type and a room equipment status other than NotInRoom.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                if (Room == null || RoomEquipmentType == null)
                    return false;

                bool canEditList = user.CanEditList(equipmentListType);
                bool inRoom = RoomEquipmentType.EquipmentStatus != EquipmentStatus.NotInRoom;

                return canEditList && inRoom;
            }
        }

        /// <summary>
        /// Four sources count as changes: a differing note, any row reporting HasChanges, pending
        /// additions and pending deletions. Example: the loaded note is "A" and the user types "B",
        /// so this is true. Typing "A" again makes it false if nothing else is pending.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                bool hasChanges = note != originalNote
                                  || (occurrences != null && occurrences.Any(o => o.HasChanges))
                                  || addedOccurrences.Count > 0 || deletedOccurrences.Count > 0;

                return hasChanges;
            }
        }

        public IGridListViewSaver GridListSaver { get; set; }
        public IGridListViewDefaultSetupPersister DefaultGridListSaver { get; set; }

        /// <summary>
        /// Moves the handlers from the old collection and its rows to the new ones, so only rows of
        /// the current collection forward HasChanges. The previous value may be null, but the new
        /// one may not.
        /// </summary>
        public ObservableCollection<IOccurrenceViewModel> Occurrences
        {
            get { return occurrences; }
            set
            {
                if (occurrences != null)
                {
                    occurrences.ForEach(occurrence =>
                    {
                        occurrence.PropertyChanged -= OccurrencePropertyChanged;
                    });

                    occurrences.CollectionChanged -= OccurrencesCollectionChanged;
                }

                occurrences = value;
                occurrences.CollectionChanged += OccurrencesCollectionChanged;

                occurrences.ForEach(occurrence =>
                {
                    occurrence.PropertyChanged += OccurrencePropertyChanged;
                });

                Notify("Occurrences");
            }
        }

        /// <summary>
        /// All is true on an empty sequence, so with nothing selected this equals IsEditable.
        /// </summary>
        public bool CanUndoDelete
        {
            get
            {
                return IsEditable && SelectedOccurrences.All(i => i.IsDeleted);
            }
        }

        /// <summary>
        /// Created lazily and kept. RaiseHasChanges casts it to DelegateCommand, so it must stay
        /// that type.
        /// </summary>
        public ICommand DeleteSelectedCommand
        {
            get
            {
                return deleteSelectedCommand
                       ?? (deleteSelectedCommand = new DelegateCommand(o => DeleteSelectedOccurrences(), o => CanDelete(SelectedOccurrences)));
            }
        }

        public ICommand DeleteAllCommand
        {
            get
            {
                return deleteAllCommand
                       ?? (deleteAllCommand = new DelegateCommand(o => DeleteAllOccurrences(),
                                                                  p =>
                                                                  IsEditable && Occurrences.Any(o => o.CanDelete)));
            }
        }

        public ICommand SaveCommand
        {
            get { return saveCommand ?? (saveCommand = new DelegateCommand(o => Save(), o => CanSave)); }
        }

        public ICommand UndoDeleteCommand
        {
            get
            {
                return undoDeleteCommand
                       ?? (undoDeleteCommand = new DelegateCommand(o => UndoDelete(), o => CanUndoDelete));
            }
        }

        /// <summary>
        /// The execute lambda reads the field that this same expression assigns. That works because
        /// it only runs after the assignment. It passes the article of each selected row, and
        /// CanShowItemDetails limits that to one row.
        /// </summary>
        public ICommand ShowItemDetailsCommand
        {
            get
            {
                return showItemDetailsCommand
                       ??
                       (showItemDetailsCommand =
                        new ShowItemDetailsCommand(o => showItemDetailsCommand.Show(SelectedOccurrences.Select(s => s.Item.Article).ToList()),
                                                   o => CanShowItemDetails));
            }
        }

        /// <summary>
        /// Requires at least one selected row, and none of the selected rows may be read-only.
        /// </summary>
        public bool CanEdit
        {
            get { return IsEditable && SelectedOccurrences.Count > 0 && !SelectedOccurrences.Any(o => o.IsReadOnly); }
        }

        public IEnumerable<ReportViewModel> Reports
        {
            get { return reportManager.Reports; }
        }

        public ObservableCollection<CopyTypes> CopyOptions { get; private set; }

        public bool CanSave
        {
            get
            {
                return IsEditable
                       && HasChanges;
            }
        }

        public bool CanCopyFrom
        {
            get
            {
                return IsEditable;
            }
        }

        public bool CanCopyTo
        {
            get
            {
                // As the VO equipment window's copy drop-down: the user reads every responsibility of the list.
                return equipmentListType != null
                       && user.HasNoResponsibilityPermissionsStricterThan(equipmentListType, PermissionLevel.Read);
            }
        }

        public bool CanShowItemDetails
        {
            get
            {
                // Item details need exactly one selected row. With two or more selected rows they
                // are not offered.
                // The details dialog only shows the item: reading the list's responsibilities is enough.
                return equipmentListType != null && SelectedOccurrences.Count == 1
                       && user.HasNoResponsibilityPermissionsStricterThan(equipmentListType, PermissionLevel.Read);
            }
        }

        public ICollection<AttributeDefinition> AttributeDefinitions { get; set; }

        /// <summary>
        /// Selects every row with the given article id, and no row is added twice. When nothing
        /// matches, the selection is left empty.
        /// </summary>
        public void SelectOccurrences(int articleId)
        {
            SelectedOccurrences.Clear();

            List<IOccurrenceViewModel> occurrencesToSelect = Occurrences.Where(o => o.ArticleId == articleId).ToList();

            if (occurrencesToSelect.Any())
                SelectedOccurrences.AddRangeUnique(occurrencesToSelect);
        }

        /// <summary>
        /// Matches on QuantityId and selects only the first matching row, even if several match.
        /// </summary>
        public void SelectOccurrence(int occurrenceId)
        {
            SelectedOccurrences.Clear();

            List<IOccurrenceViewModel> occurrencesToSelect = Occurrences.Where(o => o.QuantityId == occurrenceId).ToList();

            if (occurrencesToSelect.Any())
                SelectedOccurrences.Add(occurrencesToSelect.First());
        }

        public void AddOccurrencesFromArticles(IEnumerable<Article> articles, EquipmentListCategory category)
        {
            articles.ForEach(a => AddOccurenceFromArticle(a, category));
        }

        public void DeleteSelectedOccurrences()
        {
            DeleteOccurrences(SelectedOccurrences);
        }

        /// <summary>
        /// Rows whose CanDelete is false are left untouched.
        /// </summary>
        public void DeleteAllOccurrences()
        {
            DeleteOccurrences(Occurrences.Where(o => o.CanDelete));
        }

        /// <summary>
        /// When the user cancels the save prompt, the current room and its edits stay in place.
        /// </summary>
        public void Load(int roomId)
        {
            if (!AskToSave())
                return;

            LoadData(roomId);
        }

        /// <summary>
        /// The prompt here has no Cancel. Yes saves. No, or having no changes at all, discards the
        /// tracking through Cleanup. The definitions are then merged without duplicates and the
        /// current room is reloaded, so Room and AttributeDefinitions must already be set.
        /// </summary>
        public void AddDbAttributeDefinitions(IEnumerable<DbAttributeDefinition> defs)
        {
            if (HasChanges && dialogService.ShowMessageBox(this, Language.GetLang("LANG_DATA_CHANGED_DESC"), Language.GetLang("LANG_DATA_CHANGED_CAPTION"),
                                                           MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                PerformSave();
            else
                Cleanup();

            AttributeDefinitions.AddRangeUnique(defs);
            LoadData(Room.Id);
        }

        /// <summary>
        /// The reload replaces Occurrences with freshly fetched rows. The final refresh then
        /// reports the clean state.
        /// </summary>
        public void Save()
        {
            PerformSave();
            LoadData(Room.Id);
            RaiseHasChanges();
        }

        public bool CanCopyItemsFromRoom(AbstractRoom selectedRoom, out string reason)
        {
            return copyItemsFrom.CanCopyItems(selectedRoom, Room, EquipmentListType.Id, out reason);
        }

        /// <summary>
        /// The copy is written straight to the store, so the room is reloaded to show the copied
        /// rows.
        /// </summary>
        public void CopyItemsFromRoom(AbstractRoom selectedRoom)
        {
            copyItemsFrom.CopyItems(selectedRoom, Room, EquipmentListType.Id);
            LoadData(Room.Id);
        }

        public bool CanCopyItemsToRooms(IEnumerable<AbstractRoom> selectedRooms, out string reason)
        {
            return copyItemsTo.CanCopyItems(Room, selectedRooms, EquipmentListType.Id, out reason);
        }

        public void CopyItemsToRooms(IEnumerable<AbstractRoom> selectedRooms)
        {
            copyItemsTo.CopyItems(Room, selectedRooms, EquipmentListType.Id);
            LoadData(Room.Id);
        }

        /// <summary>
        /// This overload asks copyItemsFrom. The overload below asks copyItemsTo.
        /// </summary>
        public bool ContainsOccurrences(int roomTemplateId, int equipmentListTypeId)
        {
            return copyItemsFrom.ContainsOccurrences(roomTemplateId, equipmentListTypeId);
        }

        public bool ContainsOccurrences(IEnumerable<RoomTemplate> roomTemplates, int equipmentListTypeId)
        {
            return copyItemsTo.ContainsOccurrences(roomTemplates, equipmentListTypeId);
        }

        /// <summary>
        /// Only the dragged object's type is checked here. Drop ignores targets that resolve to no
        /// category.
        /// </summary>
        public bool CanDrop(object dragSource, object dropTarget)
        {
            return dragSource is IOccurrenceViewModel;
        }

        /// <summary>
        /// Dropping on a row moves the dragged row into that row's category group. Dropping on a
        /// group uses the group itself. Any other target leaves the row where it is.
        /// </summary>
        public void Drop(object dragSource, object dropTarget)
        {
            var occurrence = dragSource as IOccurrenceViewModel;
            EquipmentListCategoryGroup category = null;

            if (dropTarget is IOccurrenceViewModel)
                category = ((IOccurrenceViewModel) dropTarget).Category;

            if (dropTarget is EquipmentListCategoryGroup)
                category = (EquipmentListCategoryGroup) dropTarget;

            if (category != null)
                MoveOccurrenceToCategory(occurrence, category);
        }

        private void MoveOccurrenceToCategory(IOccurrenceViewModel occurrence, EquipmentListCategoryGroup category)
        {
            occurrence.Category = category;
            // A group without a Category maps to a null CategoryId.
            int? categoryId = category.Category == null ? null : (int?) category.Category.Id;
            occurrence.Item.CategoryId = categoryId;
            // Removing and re-adding puts the row at the end of the collection. The Remove and Add
            // events also detach and re-attach its PropertyChanged handler.
            Occurrences.Remove(occurrence);
            Occurrences.Add(occurrence);

            SetCategoryForChildrenOf(occurrence, occurrence.Category, categoryId);
            // Refreshes the row's HasChanges so the category move counts as an unsaved change.
            occurrence.RefreshHasChanges();
        }

        /// <summary>
        /// Clears the deleted flag on every selected row and drops those rows from the pending
        /// deletions. New rows are never in that list, because deleting them removes them outright.
        /// </summary>
        private void UndoDelete()
        {
            selectedOccurrences.ForEach(o =>
            {
                o.IsDeleted = false;
            });

            deletedOccurrences.RemoveAll(selectedOccurrences.Contains);
            RaiseHasChanges();
        }

        /// <summary>
        /// Applies the category to every row whose Parent is the given row, then recurses into that
        /// row's own children, so the whole subtree moves. ToArray takes a snapshot first because
        /// the loop removes and re-adds rows in the same collection.
        /// </summary>
        private void SetCategoryForChildrenOf(IOccurrenceViewModel occurrence, EquipmentListCategoryGroup category, int? categoryId)
        {
            occurrences.Where(o => o.Parent == occurrence).ToArray().ForEach(o =>
            {
                o.Category = category;
                o.Item.CategoryId = categoryId;
                o.RefreshHasChanges();
                Occurrences.Remove(o);
                Occurrences.Add(o);
                SetCategoryForChildrenOf(o, category, categoryId);
            });
        }

        /// <summary>
        /// Order of the writes: store added rows, delete marked rows, remove them from the view,
        /// save the note if it differs, save the remaining changed rows, then reset the tracking.
        /// </summary>
        private void PerformSave()
        {
            addedOccurrences.ForEach(o =>
            {
                RoomOccurrences.Save(o);
            });

            // A row whose Parent is also marked for deletion is not passed to Delete. Example: if
            // parent P and child C are both marked, only P is sent.
            deletedOccurrences.Where(o => !deletedOccurrences.Contains((IOccurrenceViewModel) o.Parent))
                .ForEach(o =>
                {
                    RoomOccurrences.Delete(o);
                });

            deletedOccurrences.ForEach(o =>
            {
                // Each removal raises OccurrencesCollectionChanged, which detaches the row and
                // refreshes HasChanges.
                occurrences.Remove(o);
            });

            // The room is saved only when the note actually differs from the stored one, and
            // originalNote then follows so HasChanges sees the note as clean.
            if (Room != null && Room.Note != Note)
            {
                Room.Note = Note;
                rooms.Save(Room);
                originalNote = note;
            }

            occurrences.Where(o => o.HasChanges)
                .ForEach(o =>
                {
                    RoomOccurrences.Save(o);
                });

            Cleanup();
        }

        /// <summary>
        /// Each dependency is checked with ThrowIfNull before use, so a missing service or record
        /// stops the load with an exception instead of leaving a half-loaded state.
        /// </summary>
        private void LoadData(int roomId)
        {
            rooms.ThrowIfNull("rooms");
            EquipmentListType.ThrowIfNull("EquipmentListType");

            Room = rooms.GetById(roomId, EquipmentListType.Id);
            Room.ThrowIfNull("Room");

            // originalNote is assigned before Note, so the refresh raised by the Note setter
            // already sees the note as unchanged.
            originalNote = Room.Note;
            Note = Room.Note;
            // The note area is shown only when the room has a non-empty note.
            ShowNote = !string.IsNullOrEmpty(Note);

            Notify(() => Room);
            Notify(() => Note);
            Notify(()=>IsEditable);
            Notify(() => CanCopyFrom);
            Notify(() => CanCopyTo);


            CopyOptions.ThrowIfNull("CopyOptions");
            // Cleared and refilled in place, because the property has a private setter and
            // bindings keep the same collection instance.
            CopyOptions.Clear();
            rooms.CopyOptions().ForEach(copyOption => CopyOptions.Add(copyOption));

            roomEquipmentTypes.ThrowIfNull("roomEquipmentTypes");
            // Must come before the occurrence query, which takes its list type from this room
            // equipment type.
            RoomEquipmentType = roomEquipmentTypes.GetForEquipmentListTypeAndRoom(EquipmentListType.Id, Room.Id);
            RoomEquipmentType.ThrowIfNull("RoomEquipmentType");


            RoomOccurrences.ThrowIfNull("RoomOccurrences");
            var options = RoomOccurrences.GetAllForRoom(Room, RoomEquipmentType.EquipmentListType, AttributeDefinitions);
            // A new collection is wrapped around the query result. The Occurrences setter detaches
            // the old rows and subscribes the new ones.
            Occurrences = new ObservableCollection<IOccurrenceViewModel>(options);
        }

        /// <summary>
        /// Returns true when there are no changes, when the user chose Yes and the data was saved,
        /// or when the user chose No and the edits were discarded. Cancel, or any result other than
        /// Yes or No, returns false so the caller stops.
        /// </summary>
        private bool AskToSave()
        {
            if (HasChanges)
            {
                MessageBoxResult mbr = dialogService.ShowMessageBox(this, Language.GetLang("LANG_DATA_CHANGED_DESC"), Language.GetLang("LANG_DATA_CHANGED_CAPTION"),
                                                                    MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk);

                if (mbr != MessageBoxResult.Yes)
                {
                    bool doContinue = mbr == MessageBoxResult.No;

                    if(mbr == MessageBoxResult.No)
                        Cleanup();

                    return doContinue;
                }

                PerformSave();
            }

            return true;
        }

        /// <summary>
        /// Drops the per-row handlers and resets the IsNew and IsDeleted flags without touching the
        /// collection itself. Rows marked for deletion simply reappear as normal rows. In Save,
        /// Load and AddDbAttributeDefinitions, LoadData follows and installs a fresh, subscribed
        /// collection.
        /// </summary>
        private void Cleanup()
        {
            if(Occurrences != null)
            {
                Occurrences.ForEach(occurrence =>
                {
                    occurrence.PropertyChanged -= OccurrencePropertyChanged;
                });

                Occurrences.ForEach(o =>
                {
                    o.IsNew = false;
                    o.IsDeleted = false;
                });
            }

            deletedOccurrences.Clear();
            addedOccurrences.Clear();
        }

        /// <summary>
        /// The row is marked new and tracked in addedOccurrences. Adding it to Occurrences
        /// subscribes it through OccurrencesCollectionChanged.
        /// </summary>
        private void AddOccurenceFromArticle(Article article, EquipmentListCategory category)
        {
            IOccurrenceViewModel occurence = RoomOccurrences.New(Room, category, RoomEquipmentType, article);
            occurence.IsNew = true;
            addedOccurrences.Add(occurence);
            Occurrences.Add(occurence);
        }

        /// <summary>
        /// Returns false for null, for an empty set, or when any row in the set cannot be deleted.
        /// </summary>
        private bool CanDelete(ICollection<IOccurrenceViewModel> occurrencesToDelete)
        {
            if (occurrencesToDelete == null)
                return false;

            return IsEditable && occurrencesToDelete.Any() && occurrencesToDelete.All(o => o.CanDelete);
        }

        private void DeleteOccurrences(IEnumerable<IOccurrenceViewModel> occurrencesToDelete)
        {
            // Fjerner valgte forekomster som ikke er lagret allerede.
            List<IOccurrenceViewModel> addedToDelete = occurrencesToDelete.Where(o => o.IsNew).ToList();
            // The rows are materialized with ToList first, because DeleteAllOccurrences passes a
            // lazy query over Occurrences, which this line modifies. Unsaved rows never enter
            // deletedOccurrences, so no store call is made for them.
            addedToDelete.ForEach(o => Occurrences.Remove(o));
            addedOccurrences.RemoveAll(addedToDelete.Contains);

            // Markerer valgte rader for sletting.
            List<IOccurrenceViewModel> existingToDelete = occurrencesToDelete.Where(o => !o.IsNew).ToList();
            existingToDelete.ForEach(o => o.IsDeleted = true);
            // AddRangeUnique keeps a row that is already marked from being listed twice.
            deletedOccurrences.AddRangeUnique(existingToDelete);

            RaiseHasChanges();
        }

        /// <summary>
        /// The selection drives CanEdit, CanUndoDelete, CanShowItemDetails and the delete command,
        /// so any selection change refreshes them.
        /// </summary>
        private void SelectedOccurrencesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaiseHasChanges();
        }

        /// <summary>
        /// Keeps the per-row HasChanges subscriptions in step with rows added to or removed from
        /// the collection.
        /// </summary>
        private void OccurrencesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaiseHasChanges();

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var newItem in e.NewItems)
                        ((IOccurrenceViewModel) newItem).PropertyChanged += OccurrencePropertyChanged;

                    break;
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Reset:
                    foreach (var oldItem in e.OldItems)
                        ((IOccurrenceViewModel) oldItem).PropertyChanged -= OccurrencePropertyChanged;
                    break;
            }
        }

        /// <summary>
        /// Only a change of a row's HasChanges property is forwarded. Other property changes are
        /// ignored here.
        /// </summary>
        private void OccurrencePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
                RaiseHasChanges();
        }

        /// <summary>
        /// The single refresh point for everything derived from pending edits and from the
        /// selection. The casts below require these commands to be DelegateCommand instances.
        /// </summary>
        private void RaiseHasChanges()
        {
            Notify(() => HasChanges);
            Notify(() => CanSave);
            Notify(() => CanUndoDelete);
            Notify(() => CanEdit);
            Notify(() => CanShowItemDetails);
            ((DelegateCommand) DeleteSelectedCommand).RaiseCanExecuteChanged();
            ((DelegateCommand) DeleteAllCommand).RaiseCanExecuteChanged();
            ((DelegateCommand) ShowItemDetailsCommand).RaiseCanExecuteChanged();
        }
    }
}
