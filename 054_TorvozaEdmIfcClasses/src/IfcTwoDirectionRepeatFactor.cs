/*
 * Adds a second repeat vector to the one-direction repeat factor. LoadValues keeps the object that
 * ObjectStore.Get returns for the row's integer, and the getter looks it up in ObjectStore again
 * on every read.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcTwoDirectionRepeatFactor : IfcOneDirectionRepeatFactor {
	    #region Attributes
	    private IfcVector refSecondRepeatFactor;
	    public IfcVector SecondRepeatFactor { get { return refSecondRepeatFactor == null ? null : ObjectStore.Get<IfcVector>((IEdmInstance)refSecondRepeatFactor); } }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	        int? e_SecondRepeatFactor = row.Field<int?>("SecondRepeatFactor");
	        // A null column leaves the field null, so SecondRepeatFactor returns null without
	        // calling ObjectStore.
	        if (e_SecondRepeatFactor.HasValue) {
	            refSecondRepeatFactor = ObjectStore.Get<IfcVector>(e_SecondRepeatFactor.Value, false);
	        }
	    }
	}
}
