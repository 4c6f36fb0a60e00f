/*
 * Holds a choice of room levels for a filter and exposes it three ways: the levels themselves, a
 * readable label and a comma-separated Id string. Levels arrive either from the selection dialog
 * opened by OpenCommand or from SetSelectedValue. Both routes go through the SelectedLevels
 * setter, which refreshes the label and the Id string and so fires ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.LazyTreeViews;
using Domain;
using Domain.Services.Filter.Serialization;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Language = Languages.Language;


namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class RoomLevelSelectionViewModel : ViewModelBase, IRelationValueSelectionViewModel
    {
        private readonly MultiSelectDialogFactory<RoomLevel, MultiSelectDialogConfiguration<RoomLevel>> dialogFactory;
        private readonly DbItemBuilder<RoomLevel> builder;
        private IList<RoomLevel> selectedLevels;
        private string selectedTextValue;
        private string selectedValue;

        public RoomLevelSelectionViewModel(MultiSelectDialogFactory<RoomLevel, MultiSelectDialogConfiguration<RoomLevel>> dialogFactory, DbItemBuilder<RoomLevel> builder)
        {
            this.dialogFactory = dialogFactory;
            this.builder = builder;
            OpenCommand = new DelegateCommand(Open);
            selectedLevels = new List<RoomLevel>();
            // This must follow the assignment of selectedLevels, because GenerateLabel reads it;
            // with the empty list the label is the LANG_NO_SELECTION text. selectedValue stays
            // null until levels are first set.
            selectedTextValue = GenerateLabel();
            ValueChanged = new WeakEvent();
        }

        public WeakEvent ValueChanged
        {
            get;
            set;
        }

        public DelegateCommand OpenCommand
        {
            get;
        }

        public IEnumerable<RoomLevel> SelectedLevels
        {
            get => selectedLevels;
            // The incoming sequence must not be null, since ToList copies it into a new list. The
            // label is refreshed before SelectedValue, so ValueChanged listeners see a matching
            // label. Levels with Id 4 and 9 give "4,9", and an empty selection gives "".
            set
            {
                selectedLevels = value.ToList();
                Notify("SelectedLevels");
                SelectedTextValue = GenerateLabel();
                SelectedValue = string.Join(",", selectedLevels.Select(x => x.Id));
            }
        }

        public string SelectedTextValue
        {
            get => selectedTextValue;
            set
            {
                selectedTextValue = value;
                Notify("SelectedTextValue");
            }
        }

        public string SelectedValue
        {
            get => selectedValue;
            set
            {
                // ValueChanged fires on every assignment, whether or not the text changed.
                selectedValue = value;
                Notify("SelectedValue");
                ValueChanged?.Fire();
            }
        }

        private static Action<IColumnBuilder<RoomLevel>> SetDefaultColumnAction => columnBuilder =>
        {
            columnBuilder.SetDefaultColumn<string>(roomLevel => roomLevel.FullNumber);
            columnBuilder.SetDefaultColumn<string>(roomLevel => roomLevel.Name);
        };

        private static Expression<System.Func<RoomLevel, object>> SortExpression => roomLevel => roomLevel.Number;

        public void SetSelectedValue(object value)
        {
            // Accepts a single int, a sequence of ints, or a string parsed by
            // StringToIntConverter.ToEnumerableInt, and treats all of them as RoomLevel Ids. Null
            // or any other type returns without touching the selection. For 5, the builder is
            // asked for levels whose Id is in {5}, and the result replaces the whole selection
            // through the SelectedLevels setter.
            IEnumerable<int> levels;
            if (value is int selectedLevelNumber)
            {
                levels = new[] { selectedLevelNumber };
            }
            else if (value is IEnumerable<int> selectedLevelNumbers)
            {
                levels = selectedLevelNumbers;
            }
            else if (value is string selectedLevelString)
            {
                levels = StringToIntConverter.ToEnumerableInt(selectedLevelString);
            }
            else
            {
                return;
            }

            SelectedLevels = builder.Filter(w => w.Where(l => l.Id).In(levels)).Get();
        }

        private void Open()
        {
            // The current levels preselect the dialog's choices, and OnOkCallback receives the
            // result. Candidates come from a RoomLevelTreeViewModel tree, listed with FullNumber
            // and Name columns and sorted by Number.
            var configuration = new MultiSelectConfigurationBuilder<RoomLevel>(Language.GetLang("LANG_CHOOSE_ROOM_LEVEL"), OnOkCallback, SelectedLevels, new RightSideConfiguration<RoomLevel>(SetDefaultColumnAction, SortExpression))
                .WithDbParametricItemHierarchicalSelector<RoomLevelTreeViewModel>(new Mediator("Command mediator"))
                .Build();

            dialogFactory.ConfigureAndDisplayDialog(configuration);
        }

        private void OnOkCallback(IEnumerable<RoomLevel> selectedRoomLevels)
        {
            SelectedLevels = selectedRoomLevels;
        }

        private string GenerateLabel()
        {
            return selectedLevels.Empty() ? Language.GetLang("LANG_NO_SELECTION") : selectedLevels.Select(x => x.FullNumber).ToCommaSpaceSeparatedString();
        }
    }
}
