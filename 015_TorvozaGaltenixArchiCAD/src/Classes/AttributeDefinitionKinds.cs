using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
	/// <summary>
	/// A fixed attribute defined in code (see CustomAttributeDefinition), not read from the model.
	/// </summary>
	public interface ICustomAttributeDefinition : IExternalAttributeDefinition
	{
	}

	/// <summary>
	/// Built-in attributes a zone exposes; every class of this assembly implementing it is offered
	/// by the room attribute manager.
	/// </summary>
	public interface IZoneAttributeDefinition : IExternalAttributeDefinition
	{
	}

	/// <summary>
	/// Built-in attributes an object exposes for the item (article) configuration.
	/// </summary>
	public interface IArticleObjectAttributeDefinition : IExternalAttributeDefinition
	{
	}

	/// <summary>
	/// Built-in attributes an object instance exposes for the occurrence configuration.
	/// </summary>
	public interface IInstanceObjectAttributeDefinition : IExternalAttributeDefinition
	{
	}

	/// <summary>
	/// Marks the composite methods (built from native methods) that the container binds by convention.
	/// </summary>
	public interface IDiscoverableCompositeMethod
	{
	}
}
