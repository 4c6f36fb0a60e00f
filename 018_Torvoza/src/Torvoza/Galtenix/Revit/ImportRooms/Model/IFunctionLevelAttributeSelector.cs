/*
 * Extends the container with a write-only on-top flag, an enabled flag, and a way to switch to
 * another attribute.
 */
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public interface IFunctionLevelAttributeSelector : IFunctionLevelAttributeContainer
    {
        bool IsOnTop { set; }

        bool IsEnabled { set; get; }

        void SelectAnotherAttribute(IExternalAttributeDefinition attribute);
    }
}
