namespace Desktop.Common.Filter.ViewModels.EntitySpecificOverrides
{
	using System;
    using Infrastructure.ORM;
    using ViewModels.ValueSelectors;
    using Infrastructure.ORM.Attribute;

	/// <summary>
	/// This interface is used by bespoke implementations of where we need to customise a value selector for a given attribute type in a specific way
	/// (this is currently used by Room Query & Load)
	/// </summary>
	public interface IValueSelectorOverrides
	{
		/// <summary>
		/// Overrides the type.
		/// </summary>
		/// <param name="type">The type.</param>
		bool OverridesType(Type type);

		/// <summary>
		/// Tries the get override.
		/// </summary>
		/// <param name="attributeDefinition">The attribute definition.</param>
		/// <param name="operatorIndex">Index of the operator.</param>
		/// <param name="valueSelector">The value selector.</param>
        bool TryGetOverride(AttributeDefinition attributeDefinition, Domain.Services.Filter.OperatorIndex operatorIndex, out IValueSelector valueSelector);
    }
}
