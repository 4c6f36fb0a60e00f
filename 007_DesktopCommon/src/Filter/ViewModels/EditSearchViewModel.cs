/*
 * View model for the dialog that creates, edits, copies and runs a saved search. The constructor
 * builds a simple tab, a complex tab or both from the search's filter factory, and the current tab
 * decides validity and which factory is used. Name and Shared stay in fields until
 * UpdateSearchWithLatestChanges writes them into the search, together with the current tab's
 * factory and its serialized form. Save, Ok and Copy each call that method before acting. Save and
 * Ok then pass the search to the callback with a result kind and close, while Copy rebuilds the
 * dialog around the copy.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Desktop.Common.Filter.ViewModels.Preview;
using Desktop.Common.Filter.Views.Definitions;
using Domain;
using Domain.Services.Filter;
using Domain.Services.Filter.Serialization;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Common.Filter.ViewModels
{
	public class EditSearchViewModel : ViewModelBase
	{
	    #region Fields


        readonly IUser user;
        readonly ISearchColumnDefinitionBuilder definitionBuilder;
        readonly IItemPropertyMapper searchTypePropertyMapper;
        readonly Action<ISearch, EditSearchResult> callback;
        /// <summary>
        /// Snapshot of the search's optional entity types, taken once with ToList in the
        /// constructor and passed to every tab, including tabs rebuilt by RefreshDialog.
        /// </summary>
        readonly System.Collections.Generic.List<EntityTypeWithName> otherTypes;
        readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        readonly ValueSelectorFactory valueSelectorFactory;


        /// <summary>
        /// Not readonly: OnCopy and the existing-search branch of OnPerform replace it with the
        /// result of Copy, and every later step works on that replacement.
        /// </summary>
        ISearch search;
        /// <summary>
        /// Backing values for Name and Shared, seeded from the search and written back only by
        /// UpdateSearchWithLatestChanges.
        /// </summary>
        string name;
        bool shared;
        ViewModelBase currentTab;

        #endregion

        #region Commands

        public DelegateCommand CopyCommand { get; set; }

        public DelegateCommand OkCommand { get; set; }
        
        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand SaveCommand { get; set; }
        #endregion

        #region Constructor

        public EditSearchViewModel(
            IUser user, 
            ISearchColumnDefinitionBuilder definitionBuilder, 
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            ValueSelectorFactory valueSelectorFactory,
            ISearch search, 
            Action<ISearch, EditSearchResult> callback)
		{
		    this.user = user;
            this.definitionBuilder = definitionBuilder;
		    this.itemPropertyMapperFactory = itemPropertyMapperFactory;
		    this.valueSelectorFactory = valueSelectorFactory;

            // The mapper is resolved once for the original entity type; RefreshDialog reuses it
            // for the tabs built around a copied search.
            this.searchTypePropertyMapper = itemPropertyMapperFactory.Get(search.ApplicableToEntity);

            this.search = search;
            this.callback = callback;

		    // Read-only when the user may not edit the search; this hides Save and makes CanSave
		    // false, while Ok stays available so the search can still be run.
		    IsReadOnlySearch = !this.search.CanEdit(user.UserName, user);

            SaveCommand = new DelegateCommand(o => OnSave(), l => CanSave);
            CancelCommand = new DelegateCommand(o=> OnCancel());
            OkCommand = new DelegateCommand(o =>  OnPerform(), l => CanPerform);
            CopyCommand = new DelegateCommand(o => OnCopy());

            name = this.search.Name;
            shared = this.search.Shared;

            Tabs = new ObservableCollection<ViewModelBase>();
            otherTypes = this.search.OptionalEntityTypes.ToList();

            // A new search gets both tabs, simple first; an existing one gets only the tab
            // matching its factory's kind, and that tab becomes current when it loads the factory.
            if (this.search.IsNew || this.search.FilterFactory != null && !this.search.FilterFactory.IsComplexFilter)
                CreateSimpleSearchTab();

            if (this.search.IsNew || this.search.FilterFactory != null && this.search.FilterFactory.IsComplexFilter)
                CreateComplexSearchTab();

            // When no tab loaded a factory, as for a new search without one, the simple tab, added
            // first, becomes current.
            if (CurrentTab == null)
                CurrentTab = Tabs.First();
        }


        #endregion

        #region Accessors
        public bool IsReadOnlySearch { get; private set; }
        public string EntityType
        {
            get
            {
                string readableName;
                return NameToTypeMapping.TryGetTranslatedSingularNameForType(search.ApplicableToEntity, out readableName) ? readableName : string.Empty;
            }
        }

		public string CreatedBy
		{
			get
			{
				return search.FilterDefinition.User == null
					? string.Empty
					: search.FilterDefinition.User.Username;
			}
		}

		public string Name
		{
			get { return name; }
		    set
		    {
		        name = value;
		        SaveCommand.RaiseCanExecuteChanged();
		        OkCommand.RaiseCanExecuteChanged();
		    }
		}

		public bool Shared
		{
			get { return shared; }
		    set
		    {
		        shared = value;
		        SaveCommand.RaiseCanExecuteChanged();
		        OkCommand.RaiseCanExecuteChanged();
		    }
		}

		public string Title
		{
			get {
			    return search.IsNew ? string.Format(Language.GetLang("LANG_SEARCH_CUSTOM"),EntityType) : Language.GetLang("LANG_EDIT_SEARCH");
			}
		}

        public Visibility CopyVisibility { get { return search.IsNew ? Visibility.Collapsed : Visibility.Visible; } }

        public Visibility PerformVisibility { get { return Visibility.Visible; } }

        public Visibility SaveVisibility { get { return IsReadOnlySearch ? Visibility.Collapsed : Visibility.Visible; } }

        /// <summary>
        /// Running only needs a name and a valid current tab; saving also needs edit rights.
        /// </summary>
        public bool CanPerform { get { return !string.IsNullOrEmpty(Name) && IsValid; } }

        public bool CanSave { get { return !IsReadOnlySearch && !string.IsNullOrEmpty(Name) && IsValid; } }

        public bool DetailPaneVisibility { get { return !search.IsNew; } }

        public SimpleFilterViewModel Simple { get; private set; }

        public ComplexFilterViewModel Complex { get; private set; }
              
        public ViewModelBase CurrentTab
        {
            get { return currentTab; }
            set
            {
                currentTab = value;
                Notify(()=>CanPerform);
                Notify(()=>CanSave);
            }
        }

        public ObservableCollection<ViewModelBase> Tabs { get; set; }
        #endregion

        #region Implementation


        bool IsValid
        {
            get
            {
                if (this.CurrentTab == null) return false;
                // Complex is checked when it is the current tab, otherwise Simple is.
                return this.CurrentTab == Complex ? Complex.IsValid : Simple.IsValid;
            }
        }

        void CreateComplexSearchTab()
        {
            Complex = new ComplexFilterViewModel(otherTypes, searchTypePropertyMapper, definitionBuilder, itemPropertyMapperFactory, valueSelectorFactory);
            Complex.Change += OnComplexChange;
            Tabs.Add(Complex);
            // Only a tab loaded from an existing complex factory inherits the read-only flag and
            // is made current; a fresh tab stays editable.
            if (search.FilterFactory != null && search.FilterFactory.IsComplexFilter)
            {
                Complex.SetDbFilterFactory(search.FilterFactory);
                Complex.IsReadOnly = IsReadOnlySearch;
                CurrentTab = Complex;
            }
        }

        void CreateSimpleSearchTab()
        {
            Simple = new SimpleFilterViewModel(otherTypes, searchTypePropertyMapper, definitionBuilder, itemPropertyMapperFactory, valueSelectorFactory, true);
            Simple.Change += OnSimpleChange;
            Tabs.Add(Simple);
            // Same rule as the complex tab: only an existing simple factory is loaded, locked by
            // IsReadOnlySearch and selected.
            if (search.FilterFactory != null && !search.FilterFactory.IsComplexFilter)
            {
                Simple.SetDbFilterFactory(search.FilterFactory);
                Simple.IsReadOnly = IsReadOnlySearch;
                CurrentTab = Simple;
            }

        }

        void OnCancel()
        {
            Close();
        }

        void OnComplexChange()
        {
            SaveCommand.RaiseCanExecuteChanged();
            OkCommand.RaiseCanExecuteChanged();
        }

        void OnCopy()
        {
            // The copy is made for the current user and then receives the unsaved edits, so a name
            // edited to "Rooms" becomes "Rooms (1)".
            search = search.Copy(user);
            UpdateSearchWithLatestChanges();
            search.FilterDefinition.Name += " (1)";
            // The copy is marked shared whatever the Shared box showed.
            search.FilterDefinition.Shared = true;
            RefreshDialog();
        }

        void OnSave()
        {
           UpdateSearchWithLatestChanges();
            // A new search goes through the modal SaveNewSearchView, whose callback
            // OnSaveNewSearch reports the search it is given and closes this dialog; an existing
            // search is reported at once.
            if(search.IsNew)
            {
                var viewModel = new SaveNewSearchViewModel {Search = search, Callback = OnSaveNewSearch};
                DialogHelper.StaticShowModalDialog(new SaveNewSearchView(), viewModel);
            }
            else
            {
                callback(search, EditSearchResult.SaveSearch);
                Close(); 
            }
        }

        void OnSaveNewSearch(ISearch newSearch)
        {
            callback(newSearch, EditSearchResult.SaveSearch);
            Close(); 
        }

        void OnPerform()
        {
            if (search.IsNew)
            {
                UpdateSearchWithLatestChanges();
                // For a new search the typed name is replaced by preview text built from the first
                // sub-factory of the simple tab's composite factory; a non-composite factory
                // leaves the typed name.
                var compositeFactory = Simple.GetDbFilterFactory() as CompositeDbFilterFactory;
                if (compositeFactory != null)
                {
                    var filterFactory = compositeFactory.SubFactories.First() as DbFilterFactory;

                    search.FilterDefinition.Name = new FilterPreview(filterFactory).Preview;
                }

                callback(search, EditSearchResult.PerformSearch);
            }
            else
            {
                // An existing search is run through the object returned by Copy, so the edits go
                // into that object rather than into the loaded search.
                search = search.Copy(user);
                UpdateSearchWithLatestChanges();
                callback(search, EditSearchResult.PerformSearch);
            }
            Close(); 
        }

        void OnSimpleChange()
        {
            SaveCommand.RaiseCanExecuteChanged();
            OkCommand.RaiseCanExecuteChanged();
        }

        void RefreshDialog()
        {
            // Called after OnCopy: edit rights are recomputed for the copy, both tabs are
            // recreated, and the one matching the copy's factory kind loads it and becomes
            // current.
            IsReadOnlySearch = !search.CanEdit(user.UserName, user);
            Tabs.Clear();
            CreateSimpleSearchTab();
            CreateComplexSearchTab();

            Notify(()=>Tabs);
            Notify(()=>Simple);
            Notify(()=>Complex);
            Notify(()=>CurrentTab);
            // The backing fields are set directly, skipping the setters; the notifications below
            // then refresh every bound property and command.
            name = search.FilterDefinition.Name;
            shared = search.FilterDefinition.Shared;

            Notify(()=>IsReadOnlySearch);
            Notify(()=>EntityType);
            Notify(() => CreatedBy);
            Notify(() => Name);
            Notify(() => Shared);
            Notify(() => Title);
            Notify(() => DetailPaneVisibility);
            Notify(() => CopyVisibility);
            Notify(() => PerformVisibility);
            Notify(() => SaveVisibility);
            
            CancelCommand.RaiseCanExecuteChanged();
            CopyCommand.RaiseCanExecuteChanged();
            SaveCommand.RaiseCanExecuteChanged();
            OkCommand.RaiseCanExecuteChanged();
        }

		void UpdateSearchWithLatestChanges()
		{
		    search.FilterDefinition.Name = Name;
		    search.FilterDefinition.Shared = Shared;
            // The complex tab needs the entity type to build its factory and the simple one does
            // not. FilterFactory must be assigned before the next line, which serializes
            // search.FilterFactory into the stored definition string.
            search.FilterFactory = CurrentTab == Complex ? Complex.GetDbFilterFactory(search.ApplicableToEntity) : Simple.GetDbFilterFactory();
            search.FilterDefinition.Definition = new SerializedFilter(search.FilterDefinition.EntityType,search.FilterFactory).ToString();
		}

		#endregion
    }
}
