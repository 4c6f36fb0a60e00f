/*
 * Three parallel contracts, one per kind of database item: article, occurrence and room. Each
 * takes the database item, the linked external item and the attribute configuration, and returns a
 * bool. Implementations are picked per item kind, so a new kind needs its own interface of the
 * same shape.
 */
using Domain;
using Infrastructure;
using Infrastructure.ORM;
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

    /// <summary>
    /// Same shape as the article saver, for occurrences.
    /// </summary>
    public interface ILinkedOccurrenceSaver
    {
        bool Save(Domain.Occurrence galtenixItem, IExternalItem externalItem,
            IAttributeConfiguration configuration);
    }

    /// <summary>
    /// Same shape as the article saver, for rooms.
    /// </summary>
    public interface ILinkedRoomSaver
    {
        bool Save(Domain.Room galtenixItem, IExternalItem externalItem,
            IAttributeConfiguration configuration);
    }
}
