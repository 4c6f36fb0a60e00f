/*
 * Base of the point marker, dimension and terminator symbols; it adds no columns and only forwards
 * loading.
 */
namespace Torvoza.Edm.IfcClasses
{
  public abstract class IfcPreDefinedSymbol : IfcPreDefinedItem, IfcDefinedSymbolSelect, ISelectClass
  {
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
    }
  }
}
