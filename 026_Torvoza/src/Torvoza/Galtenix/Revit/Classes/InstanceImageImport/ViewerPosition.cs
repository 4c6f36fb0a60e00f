/*
 * The side from which an instance is viewed.
 */
namespace Torvoza.Galtenix.Revit.Classes.InstanceImageImport
{
    public enum ViewerPosition
    {
        Top,
        Front,
        Back,
        Left,
        Right
    }
}
