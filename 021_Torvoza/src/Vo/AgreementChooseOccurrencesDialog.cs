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
		/// <summary>
		/// VO's Init(oOwner, oProject, oAgreement) as the agreement's article window's Add makes it: the offer's
		/// articles not yet agreed (AgreementChooseAOWin, ticked to include; OK hands on those ticked) over the rooms of
		/// the one selected (AgreementChooseOIRWin), and the OK and Cancel buttons; the list opens with its first article
		/// selected.
		/// </summary>
		public AgreementChooseOccurrencesDialog(params Vulcan.__Usual[] args) : base(args)
		{
			oProject = (Project)__Usual.ToObject(args[1]);
			int nWidth = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width");
			int nHeight = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height");
			oArticleWin = new AgreementChooseAOWin(__Usual.op_Implicit(this), args[1], null);
			oArticleWin.Origin = new Point(0, nHeight / 2);
			oArticleWin.Size = new Dimension(nWidth, nHeight / 2);
			oArticleWin.Show();
			oOccurrenceWin = new AgreementChooseOIRWin(__Usual.op_Implicit(this), args[1], null);
			oOccurrenceWin.AccumulatedWin = oArticleWin;
			oOccurrenceWin.Origin = new Point(0, 40);
			oOccurrenceWin.Size = new Dimension(nWidth, nHeight / 2 - 40);
			oOccurrenceWin.Show();
			oBD = new OKCancelButtonDrawer(this);
			oArticleWin.Load((DBItem)__Usual.ToObject(args[2]), true);
			Caption = oArticleWin.Caption;
			if (oArticleWin.ListView.ItemCount > 0)
			{
				oArticleWin.ListView.SelectItem(1);
			}
		}

		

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
