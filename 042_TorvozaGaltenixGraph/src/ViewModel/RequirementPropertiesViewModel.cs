/*
 * Shows and edits the definition of one requirement link in a properties panel. When the current
 * object changes, the panel moves its change subscription to the link's requirement and takes the
 * definition type from the requirement's definition. It then rebuilds the choosable definition
 * items of that type and selects the one matching the requirement. Picking an item writes its
 * definition and inverse flag straight back to the requirement, and any change on the requirement
 * re-raises the from and to labels.
 */
using System.Collections.Generic;using System.Collections.ObjectModel;using System.ComponentModel;using System.Text;using Frontend.WPF.ViewModel;using Torvoza.Galtenix.Classes;using Torvoza.Galtenix.Graph.Model;


namespace Torvoza.Galtenix.Graph.ViewModel
{
    using Language = Languages.Language;

    class RequirementPropertiesViewModel : PropertiesViewModel
    {
        #region Private Fields

        /// <summary>
        /// Shared list of all definitions passed in by the caller; it is only read here, filtered
        /// by type on every reload.
        /// </summary>
        private ObservableCollection<RequirementDefinition> _definitions;
        private Requirement _currentRequirement;
        /// <summary>
        /// Type that filters _definitions; it is taken from the current requirement's definition,
        /// not from the selected item.
        /// </summary>
        private string _definitionType;
        /// <summary>
        /// Built once, then cleared and refilled in place, so bindings keep the same collection
        /// instance across reloads.
        /// </summary>
        private ObservableCollection<DefinitionItem> _definitionItems;
        private DefinitionItem _selectedDefinitionItem;
        #endregion Private Fields

        #region Constructors

        public RequirementPropertiesViewModel(Project p, ObservableCollection<RequirementDefinition> definitions, bool isReadOnly)
                : base(p, isReadOnly)
        {
            _definitions = definitions;
        }
        #endregion Constructors

        #region Public Properties

        public Requirement CurrentRequirement { get { return _currentRequirement; } }

        public string DefinitionType
        {
            get { return _definitionType; }
            private set
            {
                _definitionType = value;
                OnPropertyChanged("DefinitionType");
            }
        }
        public ObservableCollection<DefinitionItem> DefinitionItems
        {
            get { return _definitionItems; }
            private set
            {
                _definitionItems = value;
                OnPropertyChanged("DefinitionItems");
            }
        }
        /// <summary>
        /// Uses the level end of the requirement and falls back to the room's full name when no
        /// from level is set; it needs a current requirement.
        /// </summary>
        public string FromLabel
        {
            get
            {
                if (_currentRequirement.FromLevel != null)
                    return _currentRequirement.FromLevel.Label;

                return _currentRequirement.FromRoom.FullName;
            }
        }
        /// <summary>
        /// Setting an item changes the model, not just the view: the requirement takes over the
        /// item's definition and inverse flag. Setting null only clears the selection and leaves
        /// the requirement as it is.
        /// </summary>
        public DefinitionItem SelectedDefinitionItem
        {
            get { return _selectedDefinitionItem; }
            set
            {
                _selectedDefinitionItem = value;
                OnPropertyChanged("SelectedDefinitionItem");

                if (_selectedDefinitionItem != null)
                {
                    _currentRequirement.Definition = _selectedDefinitionItem.Definition;
                    _currentRequirement.Inverse = _selectedDefinitionItem.Inverse;
                }
            }
        }
        public string ToLabel
        {
            get
            {
                if (_currentRequirement.ToLevel != null)
                    return _currentRequirement.ToLevel.Label;

                return _currentRequirement.ToRoom.FullName;
            }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Called after the definition list changed. The type is re-read only when asked, so a
        /// plain list change keeps the type filter and just rebuilds the items and re-selects.
        /// </summary>
        public void NotifyRequirementDefinitionsChanged(bool requirementTypeChanged)
        {
            if (requirementTypeChanged && _currentRequirement != null)
                DefinitionType = _currentRequirement.Definition.Type;

            ReloadDefinitionItems();
        }
        #endregion Public Methods

        #region Protected Methods
        protected override void OnCurrentObjectChanged()
        {
            if (_currentRequirement != null)
                _currentRequirement.PropertyChanged -= RequirementPropertiesViewModel_PropertyChanged;

            // The cast expects the current object to be a RequirementLink; unsubscribing the
            // previous requirement first stops old requirements from re-raising this panel's
            // labels.
            _currentRequirement = ((RequirementLink)_currentObject).Requirement;
            _currentRequirement.PropertyChanged += RequirementPropertiesViewModel_PropertyChanged;

            DefinitionType = _currentRequirement.Definition.Type;
            ReloadDefinitionItems();

            OnPropertyChanged("FromLabel");
            OnPropertyChanged("ToLabel");

            // Falls back to the first item when the requirement's definition and inverse
            // combination is not offered, for instance an inverse of a definition that can't be
            // inverted; this selection also writes that item back to the requirement.
            DefinitionItem item = FindDefinitionItem(_currentRequirement.Definition, _currentRequirement.Inverse);
            if (item == null)
                item = DefinitionItems[0];

            SelectedDefinitionItem = item;
        }
        #endregion Protected Methods

        #region Private Methods
        /// <summary>
        /// Lists every matching definition once as itself, then appends an inverted entry for the
        /// invertible ones. Example: definitions A (invertible) and B of the current type and C of
        /// another type give the items A, B, then the inverted A.
        /// </summary>
        private void ReloadDefinitionItems()
        {
            if (_definitionItems == null)
                _definitionItems = new ObservableCollection<DefinitionItem>();
            else
                _definitionItems.Clear();

            foreach (RequirementDefinition d in _definitions)
            {
                if (d.Type.Equals(DefinitionType))
                    _definitionItems.Add(new DefinitionItem(d, false));
            }

            foreach (RequirementDefinition d in _definitions)
            {
                if (d.Type.Equals(DefinitionType) && d.CanInvert)
                    _definitionItems.Add(new DefinitionItem(d, true));
            }

            OnPropertyChanged("DefinitionItems");

            // Without a requirement there is nothing to select; otherwise at least one definition
            // of the current type must exist, since an empty list makes the [0] index throw.
            if (_currentRequirement == null)
                return;

            DefinitionItem item = FindDefinitionItem(_currentRequirement.Definition, _currentRequirement.Inverse);
            if (item == null)
                item = DefinitionItems[0];

            SelectedDefinitionItem = item;
        }

        /// <summary>
        /// Any property change on the requirement refreshes both labels, since the labels are read
        /// from its ends whichever property changed.
        /// </summary>
        private void RequirementPropertiesViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("FromLabel");
            OnPropertyChanged("ToLabel");
        }
        /// <summary>
        /// Matches by reference on the definition together with the inverse flag, so a definition
        /// appears at most twice and the flag tells the two apart; returns null when no item fits.
        /// </summary>
        private DefinitionItem FindDefinitionItem(RequirementDefinition definition, bool inverse)
        {
            foreach (DefinitionItem di in DefinitionItems)
            {
                if (di.Definition == definition && di.Inverse == inverse)
                    return di;
            }
            return null;
        }
        #endregion Private Methods

    }

    /// <summary>
    /// Pairs a definition with an inverse flag and the label shown in the selection list.
    /// </summary>
    public class DefinitionItem
    {
        #region Public Properties
        public RequirementDefinition Definition { get; private set; }
        public bool Inverse { get; private set; }
        public string Label { get; private set; }
        #endregion Public Properties

        #region Constructors

        public DefinitionItem(RequirementDefinition definition, bool inverse)
        {
            Definition = definition;
            Inverse = inverse;

            // An inverted label is the localized LANG_NOT text, a space and the definition name in
            // lower case; a definition named 'Adjacent' yields that text followed by ' adjacent'.
            if (Inverse)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(Languages.Language.GetLang("LANG_NOT"));
                sb.Append(" ");
                sb.Append(definition.Name.ToLower());
                Label = sb.ToString();
            }
            else
                Label = definition.Name;
        }

        #endregion Constructors
    }
}
