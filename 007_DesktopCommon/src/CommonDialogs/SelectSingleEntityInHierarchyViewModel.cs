/*
 * Wraps a tree in OK and Cancel commands for a single-choice dialog. Each selection change
 * re-evaluates OK, and a double click on an item tries OK as if it had been pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.CommonDialogs
{
    /// <summary>
    /// Picks one entity in a tree (HierarchicalEntityViewFactory). OK, or a double click, accepts
    /// only a single selected entry that the selectable rule allows.
    /// </summary>
    public class SelectSingleEntityInHierarchyViewModel<T> : ViewModelBase
    {
        private readonly Func<HierarchicalEntityViewModel<T>, bool> isSelectable;

        public SelectSingleEntityInHierarchyViewModel(TreeViewWidgetViewModel tree, Func<HierarchicalEntityViewModel<T>, bool> isSelectable)
        {
            this.isSelectable = isSelectable;
            Tree = tree;
            OkCommand = new DelegateCommand(Ok, o => CanOk);
            CancelCommand = new DelegateCommand(o => Close());
            Tree.SelectionChanged += OnSelectionChanged;
            Tree.DoubleClicked += OnDoubleClicked;
        }

        public TreeViewWidgetViewModel Tree { get; }

        public DelegateCommand OkCommand { get; }

        public DelegateCommand CancelCommand { get; }

        public bool CanOk
        {
            get
            {
                // Each selected item is cast to the entity wrapper. With zero or two selected
                // items, OK stays disabled whatever the rule says.
                var selection = Tree.Selection.Cast<HierarchicalEntityViewModel<T>>().ToList();
                return selection.Count == 1 && isSelectable(selection[0]);
            }
        }

        private void Ok(object parameter)
        {
            // The double-click path bypasses the command's CanExecute, so the check is repeated
            // here.
            if (!CanOk)
            {
                return;
            }

            // The result is set before the dialog closes; Cancel closes without setting it.
            DialogResult = true;
            Close();
        }

        private void OnSelectionChanged(IEnumerable<object> selection)
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        private void OnDoubleClicked(object item)
        {
            Ok(item);
        }
    }
}
