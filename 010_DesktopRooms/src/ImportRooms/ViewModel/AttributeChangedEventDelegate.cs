/*
 * Event signature that reports a switch from one external attribute definition to another.
 */
using Integration.Concepts;

namespace Desktop.Rooms.ImportRooms.ViewModel
{
    public delegate void AttributeChangedEventDelegate(IExternalAttributeDefinition from, IExternalAttributeDefinition to);
}
