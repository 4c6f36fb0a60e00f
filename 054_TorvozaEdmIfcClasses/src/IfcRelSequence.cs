/*
 * Loads a sequence link between two processes. After the base columns, a time lag measure and a
 * sequence kind are read. Both processes are then kept as EdmUnknown ids, which the getters turn
 * into IfcProcess objects through ObjectStore.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelSequence : IfcRelConnects
  {
    private EdmUnknown refRelatingProcess;
    private EdmUnknown refRelatedProcess;

    public IfcTimeMeasure TimeLag { get; private set; }

    public IfcSequenceEnum SequenceType { get; private set; }

    public IfcProcess RelatingProcess
    {
      get { return refRelatingProcess == null ? null : ObjectStore.Get<IfcProcess>(refRelatingProcess); }
    }

    public IfcProcess RelatedProcess
    {
      get { return refRelatedProcess == null ? null : ObjectStore.Get<IfcProcess>(refRelatedProcess); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);
      TimeLag = (IfcTimeMeasure)row.Field<decimal?>("TimeLag");

      // A null or empty SequenceType leaves the enum at its default zero value. Any other text
      // must match a member name exactly, or Enum.Parse throws and the exception leaves LoadValues
      // before the process references are read.
      string _SequenceType = row.Field<string>("SequenceType");
      if (!String.IsNullOrEmpty(_SequenceType))
        SequenceType = (IfcSequenceEnum)Enum.Parse(typeof(IfcSequenceEnum), _SequenceType);

      int? _refRelatingProcess = row.Field<int?>("RelatingProcess");
      if (_refRelatingProcess.HasValue)
        refRelatingProcess = new EdmUnknown(_refRelatingProcess.Value);

      int? _refRelatedProcess = row.Field<int?>("RelatedProcess");
      if (_refRelatedProcess.HasValue)
        refRelatedProcess = new EdmUnknown(_refRelatedProcess.Value);
    }
  }
}
