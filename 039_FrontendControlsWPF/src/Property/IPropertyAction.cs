using Frontend.WPF.Property;

using Infrastructure.ORM.Attribute;
namespace Frontend.Controls.WPF.Property {
    using System.Collections.Generic;


    /// <summary>
    /// Links one or more source properties to a single target property; providers list their
    /// actions in PropertyActions.
    /// </summary>
    public interface IPropertyAction
    {
        /// <summary>
        /// We need to know the IDisplayablePropertiesProvider so we can fetch the definitions for the source property
        /// </summary>
        IEnumerable<IDisplayableAttributeDefinition> SourceDefinitions { get; }

        /// <summary>
        /// We need to know the IDisplayablePropertiesProvider so we can fetch the definitions for the target property
        /// </summary>
        IDisplayableAttributeDefinition TargetDefinition { get; }

        /// <summary>
        /// Returns true if the property should now be displayed as readonly, usually because the provider has not yet been saved
        /// </summary>
        bool PropertyShouldNowBeReadOnly { get; }

        /// <summary>
        /// Called once the target and its related properties are loaded, so the action can set up
        /// the target's initial state.
        /// </summary>
        void PropertyHasBeenLoaded(IProperty target, IEnumerable<IProperty> relatedProperties);
    }

    /// <summary>
    /// hasChanged lets the action skip work when the value was set but not altered; isSaving tells
    /// it a save is under way.
    /// </summary>
    public interface IPropertyChangedAction : IPropertyAction {
        /// <summary>
        /// Gets called when the source attribute's value has changed
        /// </summary>
        /// <param name="isSaving">True, if the provider is saving</param>
        /// <param name="hasChanged">Indicates whether the value of the source property has actually changed</param>
        void SourceChanged(IProperty source, IProperty target, IEnumerable<IProperty> relatedProperties, bool isSaving, bool hasChanged);
    }

    /// <summary>
    /// Same as IPropertyChangedAction but triggered on focus loss. Here relatedProperties is an
    /// IList rather than an IEnumerable.
    /// </summary>
    public interface IPropertyLostFocusAction : IPropertyAction {
        /// <summary>
        /// Gets called when the a source attribute has LostFocus
        /// </summary>
        /// <param name="isSaving">True, if the provider is saving</param>
        /// <param name="hasChanged">Indicates whether the value of the source property has actually changed</param>
        void PropertyLostFocus(IProperty property, IList<IProperty> relatedProperties, bool isSaving, bool hasChanged);
    }
}
