/*
 * Configuration part that sets itself up from an IContainer in Initialize.
 */
namespace Infrastructure.Framework.Configuration
{
    #region Using Directives

    using Execution;

    #endregion Using Directives

    public interface IConfigurationElement
    {
        void Initialize(IContainer container);
    }
}
