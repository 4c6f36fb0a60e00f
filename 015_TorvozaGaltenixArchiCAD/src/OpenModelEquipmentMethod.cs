using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.ArchiCAD
{
    /// <summary>
    /// Values are fixed numbers passed to the host, so they must not be renumbered.
    /// </summary>
    public enum GetZoneOption
    {
        AllInProject = 1,
        CurrentFloor = 2,
        Selected = 3,
        // The link dialogs' two options: their numbers are assumed (next free), the native side is not in the tree.
        OnlyWithNoLinkedItems = 4,
        AllInView = 5
    }

    public interface ICanOpenModelEquipment
    {
        bool OpenModelEquipment(GetZoneOption option);
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    /// <summary>
    /// Returns the equipment panel as a WPF control created by the host call.
    /// </summary>
    public delegate bool OpenModelEquipmentDelegate(out UserControl userControl, out ErrorDescription errDescPtr);
}
