/*
 * Adds settable on-top and enabled flags to the container contract, plus a way to switch to
 * another attribute.
 */
using Integration.Concepts;

namespace Desktop.Rooms.ImportRooms.Model
{
    public interface IFunctionLevelAttributeSelector : IFunctionLevelAttributeContainer
    {
        bool IsOnTop { get; set; }
        bool IsEnabled { get; set; }

        void SelectAnotherAttribute(IExternalAttributeDefinition attribute);
    }
}
