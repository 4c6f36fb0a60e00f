namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
}
