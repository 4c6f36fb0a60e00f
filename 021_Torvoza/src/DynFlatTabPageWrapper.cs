/*
 * Puts a split window in front of an optional flat window held in oFlatWindow and passes export,
 * save, change tracking and the close check on to it. Each forwarding member tests oFlatWindow
 * with Empty first, so each still has an answer when no flat window is set. Menu commands above id
 * 2048 whose cargo is a JrxmlReportInfo are routed into PrintReport. Here PrintReport only writes
 * a debug line, so a derived window has to override it for such commands to print anything.
 */
using System;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;

	public class DynFlatTabPageWrapper : FixedSplitWindow
	{
		public DynFlatTabPageWrapper(params Vulcan.__Usual[] args) : base(args) { }





        #region protected access

        /// <summary>
        /// The target of every forwarding call. It may stay empty, and each member checks it before
        /// use.
        /// </summary>
        protected FlatFlagWindow oFlatWindow;
        protected Project oProject;
        protected LevelItem oCurrentItem;
        protected bool lToolbarAdded;

        #endregion





        #region ClassCode
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual  void _AddToolbar(params __Usual[] args)
            
        {
        }
        public virtual  void Export2Word()
            
        {
            // The export goes straight to the flat window's export of all its content.
            // Export2Excel below follows the same pattern.
            if (!Functions.Empty((object)oFlatWindow)) 
			{
				oFlatWindow.ExportAll2Word();
			}
        }

		public virtual void PrintReport(JrxmlReportInfo oReport)
            
		{
			Library.Functions.DebugOutput("ERROR - must be overwritten");
		}

		public virtual  void Export2Excel()
            
		{
            if (!Functions.Empty((object)oFlatWindow)) 
			{
				oFlatWindow.ExportAll2Excel();
			}
        }

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual MenuCommand(params __Usual[] args)
            
		{
#region Default Values
__Usual oEvent;
// A missing or null argument list leaves oEvent as an empty usual instead of failing on args[0].
if (args != null && args.Length > 0)
oEvent = args[0];
 else
oEvent = default(__Usual);
#endregion

			// Only menu ids above 2048 whose label carries a report in its cargo are taken as
			// report commands. Every command still goes on to the base handler afterwards.
			if (Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") > (__Usual)2048 && Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"), "HYPERLABELWITHCARGO"))
			{
				if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "Cargo"), "JRXMLREPORTINFO"))
				{
					PrintReport((JrxmlReportInfo)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "Cargo")));
				}
			}
			__Usual result;
			result = base.MenuCommand(oEvent);
			return result;
		}

		public virtual Boolean HasChanged
            
		{
			get
			{
				// With no flat window there is nothing to change, save or export, so these members
				// report no change, save returns false and the close check lets the window close.
				return (!Functions.Empty((object)oFlatWindow)) ? oFlatWindow.HasChanged : false;
			}
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual QueryClose(params __Usual[] args)
            
		{

#region Default Values
__Usual oEvent;
if (args != null && args.Length > 0)
oEvent = args[0];
 else
oEvent = default(__Usual);
#endregion

			if (!Functions.Empty((object)oFlatWindow))
			{
				// The flat window's answer is returned unchanged, so it alone decides whether this
				// page may close.
				return oFlatWindow.QueryClose(oEvent);
			}
			return (__Usual)true;
        }

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual bool Save(params __Usual[] args)
            
		{
			return (!Functions.Empty((object)oFlatWindow)) ? oFlatWindow.Save() : false;
        }

        #endregion
    }
