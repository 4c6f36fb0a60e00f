using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Classes;

public partial class StandardRoomSurfaceFlatWindow
{
}
