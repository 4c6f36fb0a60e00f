/*
 * Loads a pixel texture. The base texture columns come first, then width, height and colour
 * component counts as nullable integers. Last is the id of a pixel aggregate of nullable unsigned
 * integers, which Pixel resolves through the object store on each read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPixelTexture : IfcSurfaceTexture
  {
    private Torvoza.Edm.EdmAggregate<uint?> aggPixel;
    public IfcInteger Width { get; private set; }
    public IfcInteger Height { get; private set; }
    public IfcInteger ColourComponents { get; private set; }
    public Torvoza.Edm.EdmAggregate<uint?> Pixel 
    {
      get 
      {
        if(aggPixel == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<uint?>>(aggPixel);
      } 
    }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      this.Width = row.Field<int?>("Width");
      this.Height = row.Field<int?>("Height");
      this.ColourComponents = row.Field<int?>("ColourComponents");
      // A null id leaves the handle null, so Pixel returns null.
      int? _pixel = row.Field<int?>("Pixel");
      if (_pixel != null)
      {
        this.aggPixel = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<uint?>>((int)_pixel, false);
      }
    }
  }
}
