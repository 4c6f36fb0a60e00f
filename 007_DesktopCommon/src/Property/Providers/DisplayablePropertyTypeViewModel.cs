using System.Collections.Generic;
using System.Linq;
using Desktop.Common.MainViews;
using Desktop.Common.Property.Model;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Property.Providers
{
    /// <summary>
    /// Property editor for selected entities that describe their own properties
    /// (IDisplayablePropertiesProvider): the selection is shown together (several at once as a
    /// multi-edit, with the first one's groups); saving and adding go through the scope's edit and
    /// add steps, and a refused step cancels the save.
    /// </summary>
    public class DisplayablePropertyTypeViewModel<T> : PropertyTypeViewModel<T> where T : class
    {
        public DisplayablePropertyTypeViewModel(Mediator scope)
            : base(scope)
        {
            Update(Scope.For<T>().Selection.Get());
        }

        protected DisplayablePropertyTypeViewModel(Mediator scope, IPerspectiveModule module, IPropertyPaneSelectionProvider<T> selectionProvider)
            : base(scope, module, selectionProvider)
        {
        }

        protected override void Update(IList<T> originalSelection)
        {
            Show(originalSelection.OfType<IDisplayablePropertiesProvider>().ToList());
        }

        /// <summary>
        /// The entity that a provider shown in the panel stands for.
        /// </summary>
        protected virtual T EntityOf(IDisplayablePropertiesProvider provider) => (T)provider;

        /// <summary>
        /// Shows the providers' properties (none: the panel is emptied) and tells the pane that the
        /// selection is handled.
        /// </summary>
        protected void Show(IList<IDisplayablePropertiesProvider> providers)
        {
            PropertyVM = null;
            var first = providers.FirstOrDefault();
            if (first != null)
            {
                var groups = first.GetDisplayablePropertiesGroupCollection();
                PropertyVM = new PropertyControlViewModel(providers.Count > 1)
                {
                    ElementsGroups = new ElementGroupBuilder().GetGroups(groups.Groups),
                    Definitions = groups.Definitions
                };
                // The panel's events hold their handlers weakly: methods of this view model.
                PropertyVM.Saved += OnSaved;
                PropertyVM.Added += OnAdded;
                PropertyVM.LoadItem(providers);
            }
            Notify(() => PropertyVM);
            Notify(() => View);
            PropertyVM?.SetFocus();
            RaiseSelectionHandled();
        }

        private void OnSaved(PropertyControlViewModelSaveEventArgs args)
        {
            if (!Scope.For<T>().Edit.Execute(args.Items.Select(EntityOf).ToList(), t => args.SaveCallback(args.Items)))
                args.Cancel = true;
        }

        private void OnAdded(PropertyControlViewModelSaveEventArgs args)
        {
            if (!Scope.For<T>().Add.Execute(args.Items.Select(EntityOf).ToList(), t => args.SaveCallback(args.Items)))
                args.Cancel = true;
        }
    }
}
