using Domain;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD._Services
{
	/// <summary>
	/// Unlinks a zone from its room.
	/// </summary>
	public interface IZoneUnlinkingService : IUnlinkingService<AcZoneItem, Room>
	{
	}

	/// <summary>
	/// Unlinks an object from its item.
	/// </summary>
	public interface IObjectUnlinkingService : IUnlinkingService<ACObjectItem, Article>
	{
	}
}
