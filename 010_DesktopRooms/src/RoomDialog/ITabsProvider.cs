/*
 * Loads tabs for an entity together with the previous entity, and exposes the tab list and a
 * loaded event.
 */
using System;
using System.Collections.Generic;
using Domain;
using Infrastructure.ORM;

namespace Desktop.Rooms.RoomDialog
{
    public interface ITabsProvider<in T> where T : DbParametricItem
    {
        event EventHandler TabsLoaded;
        IList<ITabsViewModel> Tabs { get; }
        void Load(T entity, T previousEntity);
    }
}
