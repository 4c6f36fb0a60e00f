using Domain;
using Domain.Decomposition;
using Domain.Geometry;
using Domain.Repositories;
using Infrastructure;
using Infrastructure.Concepts;
using Infrastructure.Concepts.Reports;
using Infrastructure.Concepts.Result;
using Infrastructure.ExceptionHandling;
using Infrastructure.ORM;
using Infrastructure.ORM.Repositories;
using Infrastructure.ORM.Repositories.Factory;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using JetBrains.Annotations;
using Ninject;
using Ninject.Syntax;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders
{
    /// <summary>
    /// Writes a linked article's attributes using the configuration.
    /// </summary>
    public interface ILinkedArticleSaver
    {
        bool Save(Domain.Article galtenixItem, IExternalItem externalItem,
            IAttributeConfiguration configuration);
    }

    public interface ILinkedOccurrenceSaver
    {
        bool Save(Domain.Occurrence galtenixItem, IExternalItem externalItem,
            IAttributeConfiguration configuration);
    }

    public interface ILinkedRoomSaver
    {
        bool Save(Domain.Room galtenixItem, IExternalItem externalItem,
            IAttributeConfiguration configuration);
    }
}
