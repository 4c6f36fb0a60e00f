using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
	/// <summary>
	/// Attributes of zones, as the room configuration offers them.
	/// </summary>
	public interface IAcExternalRoomAttributeManager : IExternalAttributeManager
	{
	}

	/// <summary>
	/// Attributes of objects, as the item configuration offers them.
	/// </summary>
	public interface IAcExternalArticleAttributeManager : IExternalAttributeManager
	{
	}

	/// <summary>
	/// Attributes of object instances, as the occurrence configuration offers them.
	/// </summary>
	public interface IAcExternalInstanceAttributeManager : IExternalAttributeManager
	{
	}
}
