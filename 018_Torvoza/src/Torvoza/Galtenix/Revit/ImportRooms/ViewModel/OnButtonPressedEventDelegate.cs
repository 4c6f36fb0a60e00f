/*
 * Delegates for an attribute change from one definition to another, a plain notification, and a
 * button press carrying a level dimension id.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
    public delegate void AttributeChangedEventDelegate(Integration.Concepts.IExternalAttributeDefinition from, Integration.Concepts.IExternalAttributeDefinition to);

    public delegate void NotifyEventDelegate();

    public delegate void OnButtonPressedEventDelegate(int levelDimensionId);
}
