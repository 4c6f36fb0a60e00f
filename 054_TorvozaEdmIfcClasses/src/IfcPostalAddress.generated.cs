/*
 * Loads a postal address. The base address columns come first, then six single text columns and
 * the id of an aggregate of address lines, which AddressLines resolves through the object store
 * when read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPostalAddress : IfcAddress
  {
    private Torvoza.Edm.EdmAggregate<IfcLabel> aggAddressLines;
    public IfcLabel InternalLocation { get; private set; }
    public IfcLabel PostalBox { get; private set; }
    public IfcLabel Town { get; private set; }
    public IfcLabel Region { get; private set; }
    public IfcLabel PostalCode { get; private set; }
    public IfcLabel Country { get; private set; }
    public Torvoza.Edm.EdmAggregate<IfcLabel> AddressLines 
    {
      get 
      {
        if(aggAddressLines == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcLabel>>(aggAddressLines);
      } 
    }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      // Each text column is read by name. DBNull gives a null label, and a missing column makes
      // Field throw, which stops the load before the later columns are read.
      this.InternalLocation = row.Field<string>("InternalLocation");
      this.PostalBox = row.Field<string>("PostalBox");
      this.Town = row.Field<string>("Town");
      this.Region = row.Field<string>("Region");
      this.PostalCode = row.Field<string>("PostalCode");
      this.Country = row.Field<string>("Country");
      // A null id means there is no address lines aggregate, so AddressLines returns null.
      int? _addressLines = row.Field<int?>("AddressLines");
      if (_addressLines != null)
      {
        this.aggAddressLines = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcLabel>>((int)_addressLines, false);
      }
    }
  }
}
