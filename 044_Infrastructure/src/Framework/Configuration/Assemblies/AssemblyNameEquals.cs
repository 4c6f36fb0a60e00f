/*
 * Specification over strings that declares no members of its own, so its behaviour comes from its
 * base class.
 */
using Infrastructure.Framework.Specifications;
using Infrastructure.Helpers;
using Infrastructure.Logging;

namespace Infrastructure.Framework.Configuration.Assemblies
{
    #region Using Directives

    #endregion

    public class AssemblyNameEquals : Specification<string>
    {

    }
}
