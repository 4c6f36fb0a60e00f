/*
 * Dialog view model for choosing one attribute from a tree. Populate builds the tree from the
 * provider's grouped attributes, with nothing treated as in use and no hiding on double-click,
 * then hooks the selection and double-click events. OK is enabled only while the selection holds
 * an attribute item. OK, or a double-click that passes the same check, sets DialogResult to true
 * and closes the dialog, after which GetSelectedAttribute reads the chosen descriptor.
 */
using System;
using System.Linq;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Language = Languages.Language;

namespace Frontend.Controls.WPF.AttributePicker
{
    public class SingleSelectAttributePickerViewModel : ViewModelBase
    {
        private readonly IViewFirstAttributeTreeWidgetFactory treeViewFactory;
        private IViewFirstAttributeTreeWidgetViewModel treeViewModel;

        public SingleSelectAttributePickerViewModel(IViewFirstAttributeTreeWidgetFactory treeWidgetFactory)
        {
            treeViewFactory = treeWidgetFactory;
            OkCommand = new DelegateCommand(OnOk, CanOk);
            CancelCommand = new DelegateCommand(OnCancel);
        }

        public IViewFirstAttributeTreeWidgetViewModel TreeViewModel
        {
            get { return treeViewModel; }
            private set
            {
                treeViewModel = value;
                Notify("TreeViewModel");
            }            
        }

        public DelegateCommand OkCommand { get; }

        public DelegateCommand CancelCommand { get; }

        public void Populate(IAttributeDataProvider attributeDataProvider)
        {
            var attributeGroups = attributeDataProvider.GetAllAvailableAttributesAsHierarchy();
            // args => false marks no attribute as in use, and the No rule leaves double-clicked
            // items in the tree.
            TreeViewModel = treeViewFactory
                .WithInUseFunc(args => false)
                .WithHideOnDoubleClickRule(HideItemsOnDoubleClick.No)
                .BuildTreeView(attributeGroups);

            TreeViewModel.ItemDoubleClicked += OnItemDoubleClicked;
            TreeViewModel.SelectionChanged += OnTreeViewSelectionChanged;
            // OK is re-evaluated here because CanOk returns false until a tree exists.
            OkCommand.RaiseCanExecuteChanged();
        }

        public global::Infrastructure.ORM.Attribute.IAttributeDescriptor GetSelectedAttribute()
        {
            // Single requires exactly one attribute container in the selection, and its model must
            // be an IDescriptorAttribute for the cast to succeed.
            return ((IDescriptorAttribute)TreeViewModel.Selection
                .OfType<AttributePickerItemContainer>().Single(IsAttribute).Model)
                .AttributeDescriptor;
        }

        private static bool IsAttribute(AttributePickerItemContainer container)
        {
            return container.Model is IAttribute;
        }

        private bool CanOk(object unused)
        {
            if (TreeViewModel == null)
            {
                return false;
            }

            return TreeViewModel.Selection
                .OfType<AttributePickerItemContainer>()
                .Any(IsAttribute);
        }

        private void OnOk(object unused)
        {
            DialogResult = true;
            Close();
        }

        private void OnCancel(object unused)
        {
            DialogResult = false;
            Close();
        }

        private void OnItemDoubleClicked(AttributePickerItemContainer itemContainer)
        {
            // A double-click accepts only when OK would be enabled for the current selection.
            if (CanOk(null))
            {
                OnOk(null);
            }
        }

        private void OnTreeViewSelectionChanged(System.Collections.Generic.IEnumerable<object> selection)
        {
            OkCommand.RaiseCanExecuteChanged();
        }
    }
}
