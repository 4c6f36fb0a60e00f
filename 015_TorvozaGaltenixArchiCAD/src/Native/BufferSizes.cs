namespace Torvoza.Galtenix.ArchiCAD.Native
{
}
