/*
 * Moves the selected settings row one place up or down. It swaps the value in column positionIndex
 * between the two rows and hands the reordered list back through ListChanged. The rows and the
 * selection come from callbacks, so every call sees the owner's current state. Refresh recomputes
 * whether the Up and Down buttons are enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Settings.View;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class SettingsTablePositionViewModel : ViewModelBase<SettingsTablePositionView>
    {
        /// <summary>
        /// Read again on every use rather than cached, so swaps done by the owner are seen.
        /// </summary>
        private readonly Func<ICollection<SettingsRowViewModel>> rowList;
        private readonly Func<SettingsRowViewModel> currentSelection;
        private readonly int positionIndex;

        public SettingsTablePositionViewModel(SettingsTablePositionView view, Func<ICollection<SettingsRowViewModel>> rowList, Func<SettingsRowViewModel> currentSelection, int positionIndex)
            : base(view)
        {
            this.rowList = rowList;
            this.currentSelection = currentSelection;
            this.positionIndex = positionIndex;

            View.Up += View_Up;
            View.Down += View_Down;
        }

        public event Action<ICollection<SettingsRowViewModel>> ListChanged;

        /// <summary>
        /// Compared by reference, so the top row disables Up even if another row holds equal
        /// values.
        /// </summary>
        public bool UpEnabled => currentSelection() != null && (object)rowList().First() != (object)currentSelection();

        public bool DownEnabled => currentSelection() != null && (object)rowList().Last() != (object)currentSelection();

        public void Refresh()
        {
            Notify(() => UpEnabled);
            Notify(() => DownEnabled);
        }

        private void View_Up()
        {
            var list = rowList().ToList();
            var currentRow = currentSelection();
            // Only reachable when UpEnabled holds, so the selected row is not first and index
            // minus one is valid.
            var higherRow = list[list.IndexOf(currentRow) - 1];

            // The return value is ignored here because SwapRows also swaps the entries of this
            // list in place.
            SwapRows(list, higherRow, currentRow);
            ListChanged(list);

            // The moved row may now be first or last, so the button states are recalculated.
            Refresh();
        }

        private void View_Down()
        {
            var list = rowList().ToList();
            var currentRow = currentSelection();
            var lowerRow = list[list.IndexOf(currentRow) + 1];

            list = SwapRows(list, currentRow, lowerRow);
            ListChanged(list);

            Refresh();
        }

        /// <summary>
        /// Example: A at index 0 with position 1 and B at index 1 with position 2. Calling
        /// SwapRows(list, A, B) gives A position 2 and B position 1. The list becomes [B, A], so
        /// the stored positions follow the new order.
        /// </summary>
        private List<SettingsRowViewModel> SwapRows(IList<SettingsRowViewModel> rows, SettingsRowViewModel higher, SettingsRowViewModel lower)
        {
            var higherIndex = rows.IndexOf(higher);
            var lowerIndex = rows.IndexOf(lower);

            var higherValues = higher.Row.Values.ToList();
            var lowerValues = lower.Row.Values.ToList();

            var temp = higherValues[positionIndex];
            higherValues[positionIndex] = lowerValues[positionIndex];
            lowerValues[positionIndex] = temp;

            higher.Row.Edit(higherValues);
            lower.Row.Edit(lowerValues);

            rows[higherIndex] = lower;
            rows[lowerIndex] = higher;
            return rows.ToList();
        }
    }
}
