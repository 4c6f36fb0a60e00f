using Infrastructure.ORM.Property.Mapper;

namespace Infrastructure.Modules
{
	/// <summary>
	/// A plug-in module that registers its mappings and rules at startup.
	/// </summary>
	public interface IGaltenixModule
	{
		/// <summary>
		/// The desired order, determines in which order the Galtenix modules are loaded
		/// </summary>
		int DesiredOrder { get; }

		/// <summary>
		/// Adds this module's property mappers to the shared factory.
		/// </summary>
		void RegisterWithItemPropertyMapperFactory(IItemPropertyMapperFactory itemPropertyMapperFactory);

		void RegisterGuidToTypeMappings();

		void RegisterTitleGenerationRules();
	}
}
