namespace Torvoza.Galtenix.ArchiCAD.Native
{
	/// <summary>
	/// Marks the proxies of the host's native callbacks that the container binds by convention.
	/// </summary>
	public interface IDiscoverableNativeMethod
	{
	}
}
