namespace Torvoza.Galtenix.ArchiCAD
{
	/// <summary>
	/// Zone (room) configuration in use.
	/// </summary>
	public interface IRoomConfigProvider : IConfigProvider
	{
	}

	/// <summary>
	/// Object (item) configuration in use.
	/// </summary>
	public interface IArticleConfigProvider : IConfigProvider
	{
	}

	/// <summary>
	/// Object instance (occurrence) configuration in use.
	/// </summary>
	public interface IInstanceConfigProvider : IConfigProvider
	{
	}
}
