/*
 * Declares updating menu items after login; the native delegate takes the equipment-rights flag as
 * an int.
 */
namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanUpdateMenuAfterLogin
    {
        void UpdateMenuItemsAfterLogin();
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool UpdateMenuAfterLoginDelegate(int hasEquipmentRights);
}
