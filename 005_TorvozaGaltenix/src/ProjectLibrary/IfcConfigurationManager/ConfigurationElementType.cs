using System.Windows;
using System.Windows.Controls;

using Domain.Classes;
using Domain.ConceptGraph;
using Domain.DataDefinitionEditor;
using Domain.DynGui;
using Domain.Library;

using Infrastructure;
using Infrastructure.Classes;
using Infrastructure.Library;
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
