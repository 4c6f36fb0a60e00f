/*
 * Loads rib plate profile dimensions. After the base profile columns, four decimal lengths are
 * cast to IfcPositiveLengthMeasure and the direction is parsed from text.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRibPlateProfileProperties : IfcProfileProperties
  {
    public IfcPositiveLengthMeasure Thickness { get; private set; }

    public IfcPositiveLengthMeasure RibHeight { get; private set; }

    public IfcPositiveLengthMeasure RibWidth { get; private set; }

    public IfcPositiveLengthMeasure RibSpacing { get; private set; }

    public IfcRibPlateDirectionEnum Direction { get; private set; }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);
      Thickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("Thickness");
      RibHeight = (IfcPositiveLengthMeasure)row.Field<decimal?>("RibHeight");
      RibWidth = (IfcPositiveLengthMeasure)row.Field<decimal?>("RibWidth");
      RibSpacing = (IfcPositiveLengthMeasure)row.Field<decimal?>("RibSpacing");

      // A null or empty Direction keeps the enum default. Any other text must name a member
      // exactly, or Enum.Parse throws out of LoadValues.
      string _Direction = row.Field<string>("Direction");
      if (!string.IsNullOrEmpty(_Direction))
        Direction = (IfcRibPlateDirectionEnum)Enum.Parse(typeof(IfcRibPlateDirectionEnum), _Direction);
    }
  }
}
