using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Languages;
using Library;
using System.ServiceModel;
using Torvoza.Galtenix.Classes;
using Frontend.Infrastructure;
using Infrastructure;
using Frontend.Controls.WPF;
using Vo.Library;
using Vo.ProjectLibrary;

namespace Vo
{
	/// <summary>
	/// Dialog pairing the aggregated list with its room occurrence list; OK keeps the ticked
	/// aggregates.
	/// </summary>
	public class AgreementChooseOccurrencesDialog : DialogWindow 
    {
		public AgreementChooseOccurrencesDialog(params Vulcan.__Usual[] args) : base(args) { }

		

        protected Project oProject;
        protected AgreementChooseAOWin			oArticleWin;
		protected AgreementChooseOIRWin			oOccurrenceWin;
		protected OKCancelButtonDrawer			oBD;
		protected __Array						aChecedItems;
			


		
		/// <summary>
		/// Does nothing if the room window is not there yet.
		/// </summary>
		public virtual void AggregatedOccurrenceChanged(Occurrence oO)
		{
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOccurrenceWin)))
			{
				oOccurrenceWin.Load(oO, false);
			}
		}	
		
		[ClipperCallingConvention]
		public virtual __Usual Cancel(params __Usual[] a)
		{
            // Returns 0 and leaves the checked items unset.
            EndDialog(0);
			return __Usual._NIL;
		}
		
		[ClipperCallingConvention]
		public virtual __Usual OK(params __Usual[] a)
		{
			
			// Captured only on OK; Occurrences is empty until then.
			aChecedItems = oArticleWin.ItemsChecked;

            EndDialog(1);			
            return __Usual._NIL;
		}

        public virtual __Array Occurrences
        {
            get { return aChecedItems; }
        }
       
	}
}
