using Desktop.Common.Commands;

namespace AddIns.Frontend.WPF.Common
{
    /// <summary>
    /// The host's command that links the selected model instance to a database item; the property
    /// panel shows it as a toolbar button of unlinked and linked items.
    /// </summary>
    public interface ILinkInstanceCommand : IDesktopCommand
    {
    }
}
