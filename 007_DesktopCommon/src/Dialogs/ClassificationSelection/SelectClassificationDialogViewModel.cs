/*
 * Base view model for a dialog where the user picks one classification type and one or more of its
 * entries. A derived constructor calls LoadClassificationData. That method gets the types from the
 * derived LoadClassificationTypes, loads all their entries in one query, groups them per type in a
 * map and shows the first type. Setting SelectedClassificationType rebuilds ClassificationEntryVms
 * from that map and wires each entry's IsSelectedChanged to re-evaluate OkCommand. After OK,
 * callers read the choice through GetSelection or the Selected properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.ClassificationSelection
{
    public abstract class SelectClassificationDialogViewModel : ViewModelBase<SelectClassificationDialogView>
    {
        /// <summary>
        /// Filled once by LoadClassificationData. Each value is a deferred Where over the single
        /// loaded entry sequence, so it is evaluated again every time that type is shown.
        /// </summary>
        private readonly Dictionary<ClassificationType, IEnumerable<ClassificationEntry>> classificationTypeToEntriesMap;
        private ClassificationType selectedClassificationType;


        protected SelectClassificationDialogViewModel(ISqlExecuter sqlExecuter)
            : base(new SelectClassificationDialogView())
        {
            SqlExecuter = sqlExecuter;

            classificationTypeToEntriesMap = new Dictionary<ClassificationType, IEnumerable<ClassificationEntry>>();

            ClassificationEntryVms = new ObservableCollection<ClassificationEntryViewModel>();

            // Closes without setting DialogResult, unlike OnOk.
            CloseCommand = new DelegateCommand(o =>
            {
                View.Close();
            });

            // CanOk is only re-queried when RaiseCanExecuteChanged is called, which
            // ShowClassificationEntries and every entry's IsSelectedChanged do.
            OkCommand = new DelegateCommand(o => OnOk(), o => CanOk);
        }


        public string Title { get; protected set; }

        public ObservableCollection<ClassificationEntryViewModel> ClassificationEntryVms { get; }

        public IEnumerable<ClassificationType> ClassificationTypes { get; private set; }

        public DelegateCommand CloseCommand { get; }

        public DelegateCommand OkCommand { get; }

        public bool CanOk => SelectedClassificationType != null && SelectedClassificationEntries.Any();

        public ClassificationType SelectedClassificationType
        {
            get => selectedClassificationType;
            // The value must be one of ClassificationTypes, because a null or unknown type makes
            // the map lookup in ShowClassificationEntries throw. Changing the type rebuilds the
            // entry view models, so ticks made under the previous type are gone.
            set
            {
                selectedClassificationType = value;
                ShowClassificationEntries(selectedClassificationType);
            }
        }

        /// <summary>
        /// Builds a new list on every read, giving a snapshot of the ticked entries in display
        /// order.
        /// </summary>
        public IEnumerable<ClassificationEntry> SelectedClassificationEntries { get { return ClassificationEntryVms.Where(vm => vm.IsSelected).Select(vm => vm.Entry).ToList(); } }

        /// <summary>
        /// Joins the ids with commas, so entries 7 and 9 give "7,9". Aggregate has no seed, so it
        /// throws unless at least one entry is selected.
        /// </summary>
        public string SelectedClassificationEntryIdsAsString { get { return SelectedClassificationEntries.Select(ce => ce.Id.ToString()).Aggregate((result, next) => result + "," + next); } }

        protected ISqlExecuter SqlExecuter { get; }


        /// <summary>
        /// Returns the type id and the comma-joined entry ids; type 4 with entries 7 and 9 gives
        /// ["4", "7,9"]. It needs a selected type and at least one selected entry.
        /// </summary>
        public string[] GetSelection()
        {
            return new[]
            {
                selectedClassificationType.Id.ToString(),
                SelectedClassificationEntries.Select(ce => ce.Id.ToString()).Aggregate((result, next) => result + "," + next)
            };
        }


        protected abstract IEnumerable<ClassificationType> LoadClassificationTypes();

        /// <summary>
        /// Call once, after SqlExecuter is set, because a second call would hit Dictionary.Add with
        /// an existing type and throw. With no types it leaves the entry list empty and the type
        /// null, so CanOk stays false.
        /// </summary>
        protected void LoadClassificationData()
        {
            var types = LoadClassificationTypes().ToList();
            if (!types.Any())
            {
                ClassificationTypes = new List<ClassificationType>();
                selectedClassificationType = null;
                return;
            }

            // One query for all types, ordered by code then name, and each type's entries keep
            // that order.
            var entries = LoadClassificationEntries(types.Select(ct => ct.Id));

            types.ForEach(type =>
            {
                // Grouping relies on ClassificationType.Equals between the loaded type and each
                // entry's included type.
                var entriesOfType = entries.Where(entry => entry.ClassificationType.Equals(type));
                classificationTypeToEntriesMap.Add(type, entriesOfType);
            });

            ClassificationTypes = types;
            // The first type in load order becomes the default. The field is set and the entries
            // are shown directly.
            selectedClassificationType = ClassificationTypes.First();
            ShowClassificationEntries(selectedClassificationType);
        }

        private IEnumerable<ClassificationEntry> LoadClassificationEntries(IEnumerable<int> classificationTypeIds)
        {
            var orderByColl = new OrderByCollection
            {
                new OrderByDescription("code", OrderByDirection.Asc),
                new OrderByDescription("name", OrderByDirection.Asc)
            };

            // Including loads each entry's ClassificationType so the grouping in
            // LoadClassificationData can compare it.
            return DbItemBuilder<ClassificationEntry>.CreateInternal(DbItemMapperManager.GetInstance<ClassificationEntry>(), SqlExecuter).Filter(f => f.Where(ce => ce.ClassificationType.Id).In(classificationTypeIds)).Including(ce => ce.ClassificationType).SortBy(orderByColl).Get();
        }

        private void OnClassificationEntryVmIsSelectedChanged()
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        private void ShowClassificationEntries(ClassificationType classificationType)
        {
            // Old view models are detached before clearing, so their selection changes stop
            // re-querying OkCommand.
            if (ClassificationEntryVms.Any())
            {
                ClassificationEntryVms.ForEach(vm => vm.IsSelectedChanged.RemoveHandler(OnClassificationEntryVmIsSelectedChanged));

                ClassificationEntryVms.Clear();
            }

            classificationTypeToEntriesMap[classificationType].ForEach(entry =>
            {
                ClassificationEntryVms.Add(new ClassificationEntryViewModel(entry));
            });

            foreach (var vm in ClassificationEntryVms)
            {
                vm.IsSelectedChanged += OnClassificationEntryVmIsSelectedChanged;
            }

            // The shown entries changed, so CanOk must be evaluated again.
            OkCommand.RaiseCanExecuteChanged();
        }

        private void OnOk()
        {
            // Closes in every case, but sets DialogResult to true only when a type and at least
            // one entry are selected.
            if (SelectedClassificationType != null && SelectedClassificationEntries.Any())
            {
                DialogResult = true;
            }

            View.Close();
        }
    }
}
