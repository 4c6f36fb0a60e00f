/*
 * Declares removing the link between an external model item and its Galtenix database item under
 * an attribute configuration, plus a CanUnlink query on the database item and configuration.
 */
using Domain;
using Infrastructure;
using Infrastructure.ORM;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using JetBrains.Annotations;
using Ninject;
using Ninject.Syntax;

namespace Torvoza.Galtenix.ArchiCAD._Services
{
    /// <summary>
    /// Contravariant in both type parameters and extends Ninject's IInitializable, so Ninject calls
    /// Initialize after activation; TDbItem needs a public parameterless constructor.
    /// </summary>
    public interface IUnlinkingService<in TExternalItem, in TDbItem> : IInitializable
        where TExternalItem : class, IExternalItem
        where TDbItem : DbParametricItem, IPermissionCheck, new()
    {
        bool CanUnlink(IAttributeConfigurationExtended config, TDbItem galtenixItem);
        void Unlink(TExternalItem externalItem, TDbItem galtenixItem, IAttributeConfigurationExtended config);
    }
}
