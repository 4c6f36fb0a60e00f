/*
 * Space occupancy relationship whose loading is left entirely to the actor assignment base class.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelOccupiesSpaces : IfcRelAssignsToActor
  {
    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);
    }
  }
}
