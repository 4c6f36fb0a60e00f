/*
 * Shows the properties of the first selected item of type T in a PropertyControlViewModel and
 * sends edits made there back through the mediator. The property view is rebuilt from the
 * selection read at construction and from each selection that Update receives. Saving runs through
 * the Edit notifier. Adding runs through the Add notifier and then selects and focuses the added
 * items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Notification;
using Desktop.Common.Property.Model;
using Frontend.Controls.WPF.Property;

namespace Desktop.Common.Property.Providers
{
	public class CustomDisplayablePropertyTypeViewModel<T> : PropertyTypeViewModel<T> where T : class
    {
        private readonly ICustomDisplayablePropertiesProvider displayablePropertiesProvider;

		public CustomDisplayablePropertyTypeViewModel(Mediator scope, ICustomDisplayablePropertiesProvider displayablePropertiesProvider)
            : base(scope)
        {
            this.displayablePropertiesProvider = displayablePropertiesProvider;
            UpdateProperties(this.scope.For<T>().Selection.Get());
        }

        protected override void Update(IList<T> originalSelection)
        {
            UpdateProperties(originalSelection);
            
        }

        private void OnAdded(IEnumerable<IDisplayablePropertiesProvider> items, Func<bool> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            var itemList = items.Cast<T>().ToList();

            // Add.Execute calls the action once per item, so callback runs once for each added
            // item; the selection and focus below are set whatever Execute returns.
            scope.For<T>().Add.Execute(itemList, (x) => callback.Invoke());
            scope.For<T>().Selection.Set(itemList);
            scope.Focus.Set(Mediator.GetPaneViewModelType((typeof(T))), typeof(T));
        }

        private void OnSaved(IEnumerable<IDisplayablePropertiesProvider> items, Func<bool> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            scope.For<T>().Edit.Execute(items.Cast<T>().ToList(), (x) => callback.Invoke());
        }


        private void UpdateProperties(IEnumerable<T> selection)
        {
            // Reset first so an empty selection leaves no old view behind: PropertyVM stays null,
            // both notifications still fire, and SetFocus is skipped.
            PropertyVM = null;

            // Only the first item is shown; any further selected items are ignored.
            var element = selection.FirstOrDefault();
            if (element != null)
            {
                displayablePropertiesProvider.Load(element);

                PropertyVM = new PropertyControlViewModel(false);

                var collection = displayablePropertiesProvider.GetDisplayablePropertiesGroupCollection();
                PropertyVM.ElementsGroups = new ElementGroupBuilder().GetGroups(collection.Groups);
                PropertyVM.Definitions = collection.Definitions;
                PropertyVM.Saved += OnSaved;
                PropertyVM.Added += OnAdded;
                PropertyVM.LoadItem(new List<IDisplayablePropertiesProvider> { displayablePropertiesProvider });
                RaiseSelectionHandled();
            }
            Notify(() => PropertyVM);
            Notify(() => View);
            PropertyVM?.SetFocus();
        }
    }
}
