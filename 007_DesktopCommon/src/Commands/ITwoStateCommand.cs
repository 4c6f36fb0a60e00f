/*
 * A desktop command that also reports whether it is currently pressed.
 */
namespace Desktop.Common.Commands
{
    public interface ITwoStateCommand : IDesktopCommand
    {
        bool IsPressed { get; }
    }
}
