using System.Windows;
using System.Windows.Controls;

using Domain.DynGui;

using Infrastructure;
using Desktop.Common.DynGui.GuiElements;

namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    /// <summary>
    /// Kinds of configuration elements, the first group for IFC and the second for MIDAFEN.
    /// </summary>
    public enum ConfigurationElementType
    {
        //Ifc
        IfcSpace,
        IfcElement,
        IfcElementType,
        //MIDAFEN
        MidafenSystem,
        MidafenComponent,
        MidafenComponentType,
        MidafenMaintenance
    }
}
