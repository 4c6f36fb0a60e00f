/*
 * Drives the edit-search dialog. It builds a simple filter tab and/or a complex filter tab from an
 * ISearch and tracks the name, the shared flag and the selected tab. On Save, Perform or Copy it
 * writes that dialog state back into the search, and for Save and Perform it then hands the search
 * to the caller's callback with an EditSearchResult. A new search gets both tabs; an existing one
 * gets only the tab that matches its stored filter kind. Validity comes from whichever tab is
 * current, so CanSave and CanPerform are renotified whenever the name, sharing, tab or filter
 * content changes.
 */
using Desktop.Common.Filter.Views.Definitions;
using Desktop.Common.Filter.ViewModels.Preview;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Domain;
using Domain.Services.Filter;
using Domain.Services.Filter.Serialization;
using System.Windows;
using Desktop.Common.Filter.Views;
using Desktop.Common.Search;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Torvoza.Galtenix.Language;

namespace Desktop.Common.Filter.ViewModels.Definitions
{
    #region using

    #endregion

    public class EditSearchViewModel<TItem> : ViewModelBase<EditSearchView> where TItem : DbParametricItem, new()
    {
        #region variables

        /// <summary>
        /// Receives the final search and whether to save it or run it. It is invoked from Save,
        /// Perform or the save-new dialog, never from Cancel.
        /// </summary>
        private readonly Action<ISearch, EditSearchResult> callback;
        private readonly IUser user;
        private readonly ISearchColumnDefinitionBuilder definitionBuilder;
        private ISearch search;
        /// <summary>
        /// Computed from search.CanEdit(user) at construction and computed again in RefreshDialog,
        /// after Copy has replaced the search.
        /// </summary>
        private bool isReadOnlySearch;
        private string name;
        private bool shared;
        private System.Windows.Controls.TabItem currentTab;
        #endregion

        # region properties

        public bool IsReadOnlySearch
        {
            get
            {
                return this.isReadOnlySearch;
            }
        }

        public string EntityType
        {
            get
            {
                return EntityTypeNames.GetName(this.search.ApplicableToEntity);
            }
        }

        public string CreatedBy
        {
            get
            {
                // Falls back to the localized "unknown" text when the definition has no user.
                return this.search.FilterDefinition.User == null ? Language.GetLang("LANG_UNKNOWN") : this.search.FilterDefinition.User.Username;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                this.Notify(() => this.CanSave);
                this.Notify(() => this.CanPerform);
            }
        }

        public bool Shared
        {
            get
            {
                return this.shared;
            }
            set
            {
                this.shared = value;
                this.Notify(() => this.CanSave);
                this.Notify(() => this.CanPerform);
            }
        }

        public string Title
        {
            get
            {
                return this.search.IsNew ? Language.GetLang("LANG_NEW_SEARCH") : Language.GetLang("LANG_EDIT_SEARCH");
            }
        }

        public Visibility CopyVisibility
        {
            get
            {
                return this.search.IsNew ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Visibility PerformVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }

        public Visibility SaveVisibility
        {
            get
            {
                return this.isReadOnlySearch ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public bool CanPerform
        {
            get
            {
                return !string.IsNullOrEmpty(this.Name) && this.IsValid;
            }
        }

        public bool CanSave
        {
            get
            {
                // Read-only searches can still be performed but not saved, because CanPerform
                // ignores isReadOnlySearch.
                return !this.isReadOnlySearch && !string.IsNullOrEmpty(this.Name) && this.IsValid;
            }
        }

        public bool DetailPaneVisibility
        {
            get
            {
                return !this.search.IsNew;
            }
        }

        /// <summary>
        /// Delegates to the view model behind the current tab. With no tab selected, neither Save
        /// nor Perform is allowed.
        /// </summary>
        private bool IsValid
        {
            get
            {
                if (this.CurrentTab == null)
                {
                    return false;
                }
                if (this.CurrentTab.GetType() == typeof(ComplexSearchTabView))
                {
                    return this.Complex.IsValid;
                }
                else
                {
                    return this.Simple.IsValid;
                }
            }
        }

        public SimpleEntityFilterViewModel<TItem> Simple { get; private set; }

        public ComplexFilterViewModel<TItem> Complex { get; private set; }

        public FilterPreviewViewModel<TItem> Preview { get; private set; }

        public System.Windows.Controls.TabItem CurrentTab
        {
            get
            {
                return this.currentTab;
            }
            set
            {
                // Switching tabs changes which filter IsValid checks, so both flags are
                // renotified.
                this.currentTab = value;
                this.Notify(() => this.CanPerform);
                this.Notify(() => this.CanSave);
            }
        }

        public ObservableCollection<System.Windows.Controls.TabItem> Tabs { get; set; }
        #endregion

        # region construct

        public EditSearchViewModel(EditSearchView view, IUser user, ISearchColumnDefinitionBuilder definitionBuilder, ISearch search, Action<ISearch, EditSearchResult> callback)
            : base(view)
        {
            this.user = user;
            this.definitionBuilder = definitionBuilder;
            this.search = search;
            this.callback = callback;
            this.isReadOnlySearch = !this.search.CanEdit(this.user);
            this.Init();
        }

        private void Init()
        {
            this.name = this.search.Name;
            this.shared = this.search.Shared;
            this.View.Save += this.OnSave;
            this.View.Perform += this.OnPerform;
            this.View.Copy += this.OnCopy;
            this.View.Cancel += this.OnCancel;

            this.Tabs = new ObservableCollection<System.Windows.Controls.TabItem>();

            // New searches get both tabs. An existing search gets only the tab whose kind matches
            // FilterFactory.IsComplexFilter.
            if (this.search.IsNew || (this.search.FilterFactory != null && this.search.FilterFactory.IsComplexFilter == false))
            {
                this.CreateSimpleSearchTab();
            }

            if (this.search.IsNew || (this.search.FilterFactory != null && this.search.FilterFactory.IsComplexFilter))
            {
                this.CreateComplexSearchTab();
            }

            // Applies when neither creation step picked a tab, as for a new search with no stored
            // filter. The first tab added then becomes current, which is the simple tab when one
            // was built.
            if (this.CurrentTab == null)
            {
                this.CurrentTab = this.Tabs.First();
            }
        }

        private void CreateComplexSearchTab()
        {
            // The preview is bound to the complex view model, so it shows that filter.
            // OnComplexChange replaces it on every change.
            this.Complex = new ComplexFilterViewModel<TItem>(new ComplexFilterView());
            this.Complex.Change += this.OnComplexChange;
            this.Preview = new FilterPreviewViewModel<TItem>(new Filter.Views.Preview.FilterPreviewView(), this.Complex);
            this.Tabs.Add(new ComplexSearchTabView());
            // Only a stored complex filter is loaded into the editor and made current. The
            // read-only flag is applied only in that case.
            if (this.search.FilterFactory != null && this.search.FilterFactory.IsComplexFilter)
            {
                this.Complex.SetDbFilterFactory(this.search.FilterFactory);
                this.Complex.IsReadOnly = this.isReadOnlySearch;

                this.CurrentTab = this.Tabs.First(t => t is ComplexSearchTabView);
            }
        }

        private void CreateSimpleSearchTab()
        {
            // Wraps each optional entity type with its translated name, giving the simple filter
            // its list of selectable types.
            List<EntityTypeViewModel> availableEntityTypes = this.search.OptionalEntityTypes.Select(
                                t => new EntityTypeViewModel(t, NameToTypeMapping.GetTranslatedNameForType(t))).ToList();

            this.Simple = new SimpleEntityFilterViewModel<TItem>(new SimpleFilterView(), availableEntityTypes, this.definitionBuilder);

            this.Simple.Change += this.OnSimpleChange;
            this.Tabs.Add(new SimpleSearchTabView());            
            // Mirrors the complex case: a stored simple filter is loaded, locked if read-only, and
            // its tab selected.
            if (this.search.FilterFactory != null && this.search.FilterFactory.IsComplexFilter == false)
            {
                this.Simple.SetDbFilterFactory(this.search.FilterFactory, this.search.ApplicableToEntity);
                this.Simple.IsReadOnly = this.isReadOnlySearch;

                this.CurrentTab = this.Tabs.First(t => t is SimpleSearchTabView);
            }
        }

        # endregion

        #region event methods

        private void OnCancel()
        {
            this.View.Close();
        }

        private void OnComplexChange()
        {
            // A new preview view model is built for each change. Preview is then renotified so the
            // view binds to the new instance.
            this.Preview = new FilterPreviewViewModel<TItem>(new Filter.Views.Preview.FilterPreviewView(), this.Complex);
            this.Notify(() => this.Preview);
            this.Notify(() => this.CanSave);
            this.Notify(() => this.CanPerform);
        }

        /// <summary>
        /// Replaces the search with a copy made for the current user and applies the dialog's edits
        /// to that copy. It then appends " (1)" to the name and marks the copy shared, so "Orders"
        /// becomes "Orders (1)". RefreshDialog rebuilds the dialog around the copy, so later edits
        /// apply to the copy.
        /// </summary>
        private void OnCopy()
        {
            this.search = this.search.Copy(this.user);
            this.UpdateSearchWithLatestChanges();

            // This runs after UpdateSearchWithLatestChanges. In the reverse order, the suffix and
            // the shared flag would be overwritten by the dialog's Name and Shared.
            this.search.FilterDefinition.Name += " (1)";
            this.search.FilterDefinition.Shared = true;

            this.RefreshDialog();
        }

        private void OnSave()
        {
            // New searches go through a modal SaveNewSearchViewModel. Its OK calls
            // OnSaveNewSearch, which invokes the callback and closes this dialog; its Cancel
            // leaves this dialog open. Existing searches call the callback directly.
            this.UpdateSearchWithLatestChanges();
            if (this.search.IsNew)
            {
                SaveNewSearchViewModel vm = new SaveNewSearchViewModel(new SaveNewSearchView(), this.search, this.OnSaveNewSearch);
                vm.View.ShowModalDialog(vm);
            }
            else
            {
                callback(this.search, EditSearchResult.SaveSearch);
                this.View.Close();
            }
        }

        private void OnSaveNewSearch(ISearch newSearch)
        {
            this.callback(newSearch, EditSearchResult.SaveSearch);
            this.View.Close();
        }

        private void OnPerform()
        {
            // An existing search is run as an edited copy, so this method leaves the stored search
            // object unchanged. A new search is updated and passed on as is.
            if (this.search.IsNew)
            {
                this.UpdateSearchWithLatestChanges();
                this.callback(this.search, EditSearchResult.PerformSearch);
            }
            else
            {
                this.search = this.search.Copy(this.user);
                this.UpdateSearchWithLatestChanges();
                this.callback(this.search, EditSearchResult.PerformSearch);
            }

            this.View.Close();
        }

        private void OnSimpleChange()
        {
            this.Notify(() => this.CanSave);
            this.Notify(() => this.CanPerform);
        }

        /// <summary>
        /// Rebuilds both tabs whatever the filter kind. The tab that matches the copied factory
        /// becomes current. Fresh Simple and Complex view models replace the old ones, and the
        /// properties bound to the view are renotified.
        /// </summary>
        private void RefreshDialog()
        {
            this.isReadOnlySearch = !this.search.CanEdit(this.user);
            this.Tabs.Clear();

            this.CreateSimpleSearchTab();
            this.CreateComplexSearchTab();

            this.Notify(() => this.Tabs);
            this.Notify(() => this.Simple);
            this.Notify(() => this.Complex);
            this.Notify(() => this.CurrentTab);
            // Read from FilterDefinition so the dialog shows the " (1)" suffix and the shared flag
            // set in OnCopy.
            this.name = this.search.FilterDefinition.Name;
            this.shared = this.search.FilterDefinition.Shared;

            this.Notify(() => this.IsReadOnlySearch);
            this.Notify(() => this.EntityType);
            this.Notify(() => this.CreatedBy);
            this.Notify(() => this.Name);
            this.Notify(() => this.Shared);
            this.Notify(() => this.Title);
            this.Notify(() => this.DetailPaneVisibility);
            this.Notify(() => this.CopyVisibility);
            this.Notify(() => this.PerformVisibility);
            this.Notify(() => this.SaveVisibility);
            this.Notify(() => this.CanSave);
            this.Notify(() => this.CanPerform);            
        }

        private void UpdateSearchWithLatestChanges()
        {
            this.search.FilterDefinition.Name = this.Name;
            this.search.FilterDefinition.Shared = this.Shared;
            // The current tab decides whose factory is stored. Edits made in the other tab are not
            // carried over.
            if (this.CurrentTab is ComplexSearchTabView)
            {
                this.search.FilterFactory = this.Complex.GetDbFilterFactory(this.search.ApplicableToEntity);
            }
            else
            {
                this.search.FilterFactory = this.Simple.GetDbFilterFactory(this.search.ApplicableToEntity);
            }

            // Rebuilds the serialized definition from the new factory, so the stored text matches
            // the filter that will run.
            this.search.FilterDefinition.Definition = new SerializedFilter(this.search.FilterDefinition.EntityType, this.search.FilterFactory).ToString();
        }

        #endregion
    }
}
