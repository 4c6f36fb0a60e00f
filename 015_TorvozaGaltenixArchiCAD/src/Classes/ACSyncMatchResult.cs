/*
 * Pairs the match-result base with ACLinkedItem over the same external item type, so both sides
 * share one type argument; only an empty constructor is added.
 */
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    /// <summary>
    /// AcSyncMatchResult.
    /// </summary>
   #region AcSyncMatchResult
  	public class ACSyncMatchResult<TArchiCadExternalItem> : SyncMatchResultBase<ACLinkedItem<TArchiCadExternalItem>, TArchiCadExternalItem> where TArchiCadExternalItem : class, IExternalItem
	{
		#region ctor
		public ACSyncMatchResult()
		{
		}
        #endregion
    }
 	#endregion
}
