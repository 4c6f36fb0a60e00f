/*
 * Contract for a main area view model: level item view models plus color and selection change
 * handlers.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;

namespace Torvoza.RoomClient
{
    public interface IMainAreaViewModel
    { 
        List<LevelItemAreaViewModel> LevelItemVMs { get; }
        void HandleLevelItemColorChanged(LevelItemAreaViewModel oLevelItemVM);
        void HandleSelectedLevelItemsChanged();
    }
}
