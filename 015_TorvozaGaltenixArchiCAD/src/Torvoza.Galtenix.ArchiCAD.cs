/*
 * Declares the add-on's service contracts: exposing common and custom zone parameters, creating
 * and deleting favorites for articles with callbacks, getting model items of a given external item
 * type, handling context entry notifications, and choosing a room to link through a native
 * callback pointer.
 */
using System;
using System.Collections.Generic;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanExposeCommonZoneParameters
    {
        IEnumerable<ExternalParameter> ExposeCommonZoneParameters();
    }

    public interface ICanExposeCustomZoneParameters
    {
        IEnumerable<Classes.IZoneAttributeDefinition> ExposeCustomZoneParameters();
    }

    public interface IFavoriteService
    {
        bool CanDeleteFavoriteFor(Domain.Article article);
        bool DeleteFavoriteFor(Domain.Article article, Action callback);
        bool CanCreateFavoriteFor(Domain.Article article, Classes.ACObjectItem acObject);
        bool CreateFavoriteFor(Domain.Article article, Classes.ACObjectItem acObject, Action<ACFavorite> callback);
    }

    /// <summary>
    /// Covariant in TExternalItem, so a provider of a more derived item type can stand in for one
    /// of its base type; IConvertible lets enum values such as GetZoneOption or GetObjectsOption be
    /// passed as the option.
    /// </summary>
    public interface IModelMethodsProvider<out TExternalItem> where TExternalItem : IExternalItem
    {
        IEnumerable<TExternalItem> GetModelItems(IConvertible option, IExternalAttributeDefinition keyAttribute);
    }

    internal interface INotificationListener
    {
        void EnterContext();
        void RemoveSubscribers();
    }

    public interface IRoomProvider
    {
        void SelectRoomToLink(IntPtr callBackPtr);
    }
}
