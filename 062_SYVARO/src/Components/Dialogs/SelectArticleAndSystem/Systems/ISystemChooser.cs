/*
 * Describes a system chooser: an existing selected system or a name for a new one, plus an
 * IsValidChanged event.
 */
using Domain;
using Infrastructure.Notification;

namespace SYVARO.Components.Dialogs.SelectArticleAndSystem.Systems
{
    public interface ISystemChooser
    {
        WeakEvent IsValidChanged { get; set; }
        string NewSystemName { get; }
        bool CreateNewSystem { get; }
        Domain.System SelectedSystem { get; }
    }
}
