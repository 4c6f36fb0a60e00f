/*
 * Exposes one Icon string; it does not extend IDesktopCommand itself.
 */
namespace Desktop.Common.Commands
{
	using Frontend.Infrastructure.Commands;

	public interface IDesktopIconCommand
	{
		string Icon { get; }
	}
}
