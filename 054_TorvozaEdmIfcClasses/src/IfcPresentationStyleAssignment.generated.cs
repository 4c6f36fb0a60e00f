/*
 * Loads a style assignment whose only column is the id of an aggregate of presentation styles. It
 * makes no base call. Styles returns null for a null id and otherwise resolves the handle through
 * the object store on each read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPresentationStyleAssignment : Torvoza.Edm.EdmInstance
  {
    private Torvoza.Edm.EdmAggregate<IfcPresentationStyleSelect> aggStyles;
    public Torvoza.Edm.EdmAggregate<IfcPresentationStyleSelect> Styles 
    {
      get 
      {
        if(aggStyles == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcPresentationStyleSelect>>(aggStyles);
      } 
    }
    protected override void LoadValues(System.Data.DataRow row)
    {
      int? _styles = row.Field<int?>("Styles");
      if (_styles != null)
      {
        this.aggStyles = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcPresentationStyleSelect>>((int)_styles, false);
      }
    }
  }
}
