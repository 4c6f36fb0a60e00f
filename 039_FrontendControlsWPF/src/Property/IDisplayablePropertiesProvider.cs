using Infrastructure.Property.Model;

using Infrastructure.ORM;
namespace Frontend.Controls.WPF.Property {
    using System.Collections.Generic;


    /// <summary>
    /// Supplies the property panel for one item. Load sets that item; GetValue, SetValue and Save
    /// then act on it.
    /// </summary>
    public interface IDisplayablePropertiesProvider
    {
        #region PROPERTIES

        object Icon { get; }
        string Label { get; }
        string SubTitle { get; }
        bool IsReadOnly { get; }
        /// <summary>
        /// IsReadOnly applies to the whole item and IsPropertyReadOnly to one definition;
        /// IsUnlockable reports whether the read-only state can be lifted.
        /// </summary>
        bool IsUnlockable { get; }
        bool IsNew { get; }
        IList<IPropertyAction> PropertyActions { get; }
        #endregion

        #region METHODS

        object GetValue(IDisplayablePropertyDefinition property);
        void SetValue(IDisplayablePropertyDefinition property, object value);
        void Load(object forItem);
        bool Save();
        /// <summary>
        /// Takes the other providers as well, matching the multi-select mode of
        /// ICustomMultiSelectBehaviorDisplayablePropertiesProvider.
        /// </summary>
        bool SaveMultiple(IEnumerable<IDisplayablePropertiesProvider> providers);
        IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions();
        IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection();
        IEnumerable<IAttributeDefinition> GetAttributeDefinitions();
        bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition);
        /// <summary>
        /// Validates the Changes of the Properties. if false is returned, the saving process will be canceled
        /// </summary>
        /// <param name="properties">the properties to be saved</param>
        /// <returns>false if the saving process should be aborted, else true</returns>
        bool ValidateChangesBeforeSave(IEnumerable<Frontend.WPF.Property.IProperty> properties);

        /// <summary>
        /// Performs Actions after the provider has been saved
        /// </summary>
        /// <param name="properties">The properties that were saved</param>
        /// <param name="itemIsNew">True if the item is newly created, otherwise false</param>
        void PerformPostSaveActions(IEnumerable<Frontend.WPF.Property.IProperty> properties, bool itemIsNew = false);
        
        #endregion
    }
}
