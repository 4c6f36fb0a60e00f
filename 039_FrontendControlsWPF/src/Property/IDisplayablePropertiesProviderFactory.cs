/*
 * Factory that gives a properties provider for an item and says which types it can handle.
 */
namespace Frontend.Controls.WPF.Property
{
    using System;

    public interface IDisplayablePropertiesProviderFactory
    {
        #region METHODS

        IDisplayablePropertiesProvider GetFor(object item);

        bool CanProvideFor(Type type);

        #endregion
    }
}
