/*
 * Runs the assembly specifiers that a given Assembly supplies.
 */
namespace Infrastructure.Framework.Execution
{
    #region Using Directives

    using System.Reflection;

    #endregion Using Directives

    public interface IAssemblySpecifiers
    {
        void SpecifyUsingSpecifiersFrom(Assembly assembly);
    }
}
