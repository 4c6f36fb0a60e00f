using System.Runtime.InteropServices;
using VulcanRTFuncs;
using VulcanRT.DB;
using VulcanRT.BuildIF;
using _Fab_PaintLib.__internal;
using _Fab_PaintLib;
using Vulcan.Internal;
using Vulcan;
using Vulcan.VO;
using Vulcan.Windows.Forms;
using Library;
using Vo.Library;
using Languages;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Languages;
using Torvoza.Galtenix.Classes;
using WW32DLL;
using Torvoza.Galtenix.CResources;
using CsLibrary;
using Frontend.Tables;
using Domain.DynGui;
using Domain.ReportTemplate;
using Infrastructure.Utility.Collections;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Occurrence that carries only a quantity; it has no database ids of its own.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public abstract class PurchaseOccurrenceAccumulated : Occurrence
    {
        protected int nQuantity;

        public virtual int Quantity
        {
            get
            {
                return nQuantity;
            }
            set
            {
                // Assigning an equal value leaves lHasChanged untouched.
                if (value != nQuantity)
                {
                    lHasChanged = true;
                    nQuantity = value;
                }
            }
        }

        public PurchaseOccurrenceAccumulated(DBItem oItem, DBItem oOccursIn, Domain.EquipmentListType oListType, Project oProject) : base(oItem, oOccursIn, oListType, oProject)
        {
        }
    }
}
