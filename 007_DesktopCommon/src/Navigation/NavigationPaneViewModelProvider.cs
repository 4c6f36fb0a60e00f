using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Desktop.Common.Classification.ViewModels;
using Desktop.Common.Configuration;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Visibility;

namespace Desktop.Common.Navigation
{
    /// <summary>
    /// Keeps a perspective's ordered list of visible navigation tabs: the subclass creates them
    /// (its own trees, classification tabs, then CreateHideableTabs), and hideable tabs
    /// come and go as their visibility changes.
    /// </summary>
    public abstract class NavigationPaneViewModelProvider : INavigationPaneViewModelProvider
    {
        private readonly IUserPermission userPermission;
        private readonly IItemResolver<ClassificationTabViewModel, ClassificationType> itemResolver;
        private ObservableCollection<INavigationTab> internalTabList;
        private ReadOnlyObservableCollection<INavigationTab> visibleTabs;

        protected NavigationPaneViewModelProvider(Mediator scope, IHideableNavigationTabProvider hideableNavigationTabProvider,
            IUserPermission userPermission, IItemResolver<ClassificationTabViewModel, ClassificationType> itemResolver, IItemCache itemCache)
        {
            Scope = scope;
            HideableNavigationTabProvider = hideableNavigationTabProvider;
            this.userPermission = userPermission;
            this.itemResolver = itemResolver;
            ItemCache = itemCache;
        }

        /// <summary>
        /// Built on first use, not in the constructor: a subclass's CreatePanes reads the fields its
        /// own constructor sets.
        /// </summary>
        public ReadOnlyObservableCollection<INavigationTab> VisiblePaneViewModels
        {
            get
            {
                if (visibleTabs == null)
                {
                    internalTabList = new ObservableCollection<INavigationTab>(CreatePanes());
                    visibleTabs = new ReadOnlyObservableCollection<INavigationTab>(internalTabList);
                }

                return visibleTabs;
            }
        }

        protected Mediator Scope { get; }

        protected IHideableNavigationTabProvider HideableNavigationTabProvider { get; }

        protected IItemCache ItemCache { get; }

        protected abstract IEnumerable<INavigationTab> CreatePanes();

        /// <summary>
        /// One tab per classification type the filter accepts; a system classification only for a
        /// user who may at least edit systems (as the older provider did).
        /// </summary>
        protected IEnumerable<INavigationTab> CreateClassificationPanes(Func<ClassificationType, bool> filter)
        {
            return itemResolver.Get(type => filter(type) && (!type.IsSystemClassification || type.IsItemClassification
                                                            || userPermission.SystemRights <= PermissionLevel.Edit))
                .Cast<INavigationTab>().ToList();
        }

        /// <summary>
        /// The hideable tabs visible now, for the subclass's CreatePanes; every hideable tab (hidden
        /// ones too) reports to TabVisibilityChanged when it is shown or hidden later.
        /// </summary>
        protected IEnumerable<INavigationTab> CreateHideableTabs()
        {
            var visibleTabs = new List<INavigationTab>();
            foreach (var tab in HideableNavigationTabProvider.HideableNavigationTabs)
            {
                tab.TabVisibilityChanged += TabVisibilityChanged;
                if (tab.IsVisible)
                {
                    visibleTabs.Add(tab);
                }
            }

            return visibleTabs;
        }

        /// <summary>
        /// A tab shown again goes to the end of the list (any tab of the same type is dropped first,
        /// so it never stands twice); a hidden one leaves it.
        /// </summary>
        protected void TabVisibilityChanged(ObjectVisibility visibility, INavigationTab sender)
        {
            if (internalTabList == null)
            {
                return;
            }

            if (visibility == ObjectVisibility.Visible)
            {
                foreach (var duplicate in internalTabList.Where(tab => tab.GetType() == sender.GetType()).ToList())
                {
                    internalTabList.Remove(duplicate);
                }

                internalTabList.Add(sender);
            }
            else
            {
                internalTabList.Remove(sender);
            }
        }
    }
}
