/*
 * Sets the IFC selection to an item of any type.
 */
namespace Desktop.Common.Ifc
{
    public interface IIfcNavigator
    {
        void SetSelection<TItem>(TItem item);
    }
}
