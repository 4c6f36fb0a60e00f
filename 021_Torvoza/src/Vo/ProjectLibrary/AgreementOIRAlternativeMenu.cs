/*
 * Fills a menu with one entry per alternative of an offered article, labelled with its tender
 * article number and name and carrying the alternative object as cargo. aIds keeps the appended
 * IDs so the next rebuild deletes them first. nMenuIDCount only grows, so each new entry gets an
 * ID this menu has not used before.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vo;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Library;
using Languages;
using System.ServiceModel;
using Action = Torvoza.Galtenix.Classes.Action;

namespace Vo.ProjectLibrary
{
	public class AgreementOIRAlternativeMenu : _Menu
	{
		public AgreementOIRAlternativeMenu(params Vulcan.__Usual[] args) : base(args) { }

		protected __Array				aIds;
		protected int					nMenuIDCount;


        public virtual void RebuildFromArray(OfferedArticle oOfferedArticle)
		{
			for ( int i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(aIds); ++i )
			{
				// __GetElement is zero-based while the loop counts from 1, hence i - 1.
				this.DeleteItem( aIds.__GetElement((int) (i - 1)) );
			}
			
			__Array aItems = oOfferedArticle.Alternatives;
			for ( int i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(aItems); ++i )
			{
			    var oOfferedArticleAlternative = (OfferedArticle) __Usual.ToObject(aItems.__GetElement((int) (i - 1)));
				++nMenuIDCount;
				var oLabel = new HyperLabelWithCargo(new __Symbol("OAALTERNATIVES"),
                                                    oOfferedArticleAlternative.TenderArticleNumber + " - " + oOfferedArticleAlternative.Name, 
                                                    __Usual._NIL,      											  
													oOfferedArticleAlternative.TenderArticleNumber
														);

                // The alternative object rides along as the label's cargo.
                oLabel.Cargo = __Usual.op_Implicit(oOfferedArticleAlternative);

				var oAction = new Action(
							     nMenuIDCount, 
									132, 
									0, 
									"",
									3, 
									4,  
							 	    __Usual.op_Implicit(oLabel)							 
							);

				
				this.AppendItem(__Usual.op_Implicit(oAction));


				this.EnableItem(nMenuIDCount);

				// Records the ID so the next rebuild can delete this entry.
				VulcanRTFuncs.Functions.AAdd(aIds, nMenuIDCount);
			}
		}

		
	}
}
