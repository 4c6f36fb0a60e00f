/*
 * Extends dynamic field data with a standard value and with flags telling whether the field is
 * derived and whether it is overwritten.
 */
namespace Domain.Services.DynGUI
{
    public interface IDerivedFieldData : IDynamicFieldData
    {
        object StdValueAsObject { get; }
        bool IsDerived { get; }
        bool Overwritten { get; }
    }
}
