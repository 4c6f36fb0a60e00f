#region Using Directives

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;

using VulcanRTFuncs;
#endregion

namespace Vo.ProjectLibrary
{
	public partial class SimpleSupplierDialog : DBItemDetailWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject[, oSupplier, lDialog]) as the sent-to list, the supplier chooser and (as
		/// SupplierDetailWindow) the supplier register's DETAIL page make it: the supplier's fields (those the supplier
		/// page of an agreement shows), bound to the supplier its callers Load, the name first (FocusChange gives it the
		/// focus); as a dialog, with the OK and Cancel buttons.
		/// </summary>
		public SimpleSupplierDialog(params Vulcan.__Usual[] args) : base(args)
		{
			DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
			GUIElementText oGEName = AddSupplierFields(oDrawer, oContainer);
			Draw(__Usual.op_Implicit(oDrawer), new Point(10, CanvasArea.Height - 10));
			oFirstControl = oGEName.Control;
			if (args.Length > 3 && IsLogic(args[3]) && (bool)args[3])
			{
				new OKCancelButtonDrawer(this);
			}
		}

		/// <summary>
		/// Adds the supplier's fields, bound in oContainer, to oDrawer (as this dialog and the agreement's supplier page
		/// show them) and returns the name's element, the first.
		/// </summary>
		public static GUIElementText AddSupplierFields(DynamicGUIDrawer oDrawer, GUIElementDBItemContainer oContainer)
		{
			GUIElementText oGEName;
			string cPhone = Languages.Language.GetLang("LANG_PHONE");
			string cFax = Languages.Language.GetLang("LANG_FAX");
			oDrawer.Add(Languages.Language.GetLang("LANG_NAME"), oContainer.bind(__Usual.op_Implicit(oGEName = new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("NAME")));
			oDrawer.Add(Languages.Language.GetLang("LANG_POSTAL_ADDRESS"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("ADRESS")));
			oDrawer.Add(Languages.Language.GetLang("LANG_DELIVERY_ADDRESS"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("ADRESS2")));
			oDrawer.Add(cPhone + "1", oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("PHONE1")));
			oDrawer.Add(cPhone + "2", oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("PHONE2")));
			oDrawer.Add(cFax + "1", oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("FAX1")));
			oDrawer.Add(cFax + "2", oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("FAX2")));
			oDrawer.Add(Languages.Language.GetLang("LANG_EMAIL"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("EMAIL")));
			oDrawer.Add(Languages.Language.GetLang("LANG_HOMEPAGE"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("HOMEPAGE")));
			oDrawer.Add(Languages.Language.GetLang("LANG_ORGANIZATIONNO"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("ORGNO")));
			oDrawer.Add(Languages.Language.GetLang("LANG_BUSINESSTYPE"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("BUSINESS")));
			oDrawer.Add(Languages.Language.GetLang("LANG_COUNTRY"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("COUNTRY")));
			oDrawer.Add(Languages.Language.GetLang("LANG_NOTE"), oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine()), new __Symbol("TEXTVALUE"), new __Symbol("NOTE")));
			return oGEName;
		}

		protected Vulcan.VO.Control oFirstControl;
		#region METHODS

		/// <summary>
		/// Result 0 tells the caller that nothing was saved.
		/// </summary>
		[ClipperCallingConvention()]
        public virtual __Usual Cancel(params __Usual[] args)
        {
            // Cancel()
            EndDialog((__Usual)0);
            return __Usual._NIL;
        }

        /// <summary>
        /// Saves before ending with result 1, so callers that see result 1 can use the saved item.
        /// </summary>
        [ClipperCallingConvention()]
        public virtual __Usual OK(params __Usual[] args)
        {
            // OK()
            Save();
            EndDialog((__Usual)1);
            return __Usual._NIL;
        }

        #endregion METHODS

    }

}
