/*
 * Holds no columns; all loading happens in the symbol base.
 */
namespace Torvoza.Edm.IfcClasses
{
  public class IfcPreDefinedTerminatorSymbol : IfcPreDefinedSymbol
  {
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
    }
  }
}
