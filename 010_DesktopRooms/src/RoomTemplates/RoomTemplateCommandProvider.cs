/*
 * Wraps an optional action to run when a room template is double-clicked. CanHandleDoubleClick
 * reports whether an action was supplied, and HandleDoubleClick does nothing when it is null.
 */
using System;
using Desktop.Common;
using Domain;

namespace Desktop.Rooms.RoomTemplates
{
    public class RoomTemplateCommandProvider
    {
        private readonly Action<RoomTemplate> doubleClickAction;

        internal RoomTemplateCommandProvider(Action<RoomTemplate> doubleClickAction)
        {
            this.doubleClickAction = doubleClickAction;
        }

        public bool CanHandleDoubleClick()
        {
            return doubleClickAction != null;
        }

        public void HandleDoubleClick(RoomTemplate roomTemplate)
        {
            doubleClickAction?.Invoke(roomTemplate);
        }
    }
}
