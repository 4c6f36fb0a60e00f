/*
 * Builds a user control for a room level, given a callback that saves the level and returns a
 * bool.
 */
using System;
using System.Windows.Controls;
using Domain;

namespace Desktop.Rooms.PropertyPane.CustomControls
{
    public interface ICustomControlFactory
    {
        UserControl CreateUpdateGrossNetFactorControl(RoomLevel roomLevel, Func<bool> saveRoomLevel);
    }
}
