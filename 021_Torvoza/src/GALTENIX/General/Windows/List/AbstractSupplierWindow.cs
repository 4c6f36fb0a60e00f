using System.Collections.Generic;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;

namespace Galtenix.General.Windows.List
{
	[StructLayout( LayoutKind.Auto, CharSet = CharSet.Auto )]
	public class AbstractSupplierWindow : DBItemDetailWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as the agreement and consignation tab windows make their SUPPLIER page: the
		/// supplier's fields (the item container, which Load gives the supplier) and under them the tender contact's
		/// fields in the contact container Load and Save use, labelled as the firm and firm contact mappers label the
		/// same columns.
		/// </summary>
		public AbstractSupplierWindow(params Vulcan.__Usual[] args) : base(args)
		{
			string cFax = Languages.Language.GetLang("LANG_FAX");
			oContactContainer = new GUIElementDBItemContainer();
			DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
			SimpleSupplierDialog.AddSupplierFields(oDrawer, oContainer);
			BoundingBox oBB = (BoundingBox)__Usual.ToObject(Draw(__Usual.op_Implicit(oDrawer), new Point(10, CanvasArea.Height - 10)));
			oDrawer = new DynamicGUIDrawer();
			oDrawer.Add(Languages.Language.GetLang("LANG_FIRSTNAME"), oContactContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("FIRSTNAME")));
			oDrawer.Add(Languages.Language.GetLang("LANG_LASTNAME"), oContactContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("LASTNAME")));
			oDrawer.Add(Languages.Language.GetLang("LANG_PHONE_CELL"), oContactContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("PHONECELL")));
			oDrawer.Add(Languages.Language.GetLang("LANG_PHONE_WORK"), oContactContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("PHONEWORK")));
			oDrawer.Add(cFax, oContactContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("FAX")));
			oDrawer.Add(Languages.Language.GetLang("LANG_EMAIL"), oContactContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("EMAIL")));
			oDrawer.Add(Languages.Language.GetLang("LANG_POSITION2"), oContactContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("POSITION")));
			oDrawer.Add(Languages.Language.GetLang("LANG_NOTE"), oContactContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine()), new __Symbol("TEXTVALUE"), new __Symbol("NOTE")));
			Draw(__Usual.op_Implicit(oDrawer), new Point(oBB.Left, oBB.Bottom));
		}

		protected GUIElementDBItemContainer oContactContainer;

		/// <summary>
		/// Contacts are saved before the base save; the contact result is ignored and only the base
		/// result is returned.
		/// </summary>
		[ ClipperCallingConvention( new string[] { } ) ]
		public override bool Save( params __Usual[] a )
		{
			oContactContainer.Save( );
			return ( base.Save( ) );
		}
	}
}
