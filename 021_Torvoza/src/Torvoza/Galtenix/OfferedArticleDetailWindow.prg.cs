/*
 * Adds to the offered-article detail form a paste from another article, dialog endings and a
 * fixed-width pane. Paste reloads seven bound elements from the given article instead of the
 * loaded one; the manufacturer and alternative-to fields are not among them.
 */
namespace Torvoza.Galtenix
{
	using System.Windows.Forms;
	using Vo.ProjectLibrary;
	using Vo.Library;
	using Torvoza.Galtenix.Classes;
	using Vulcan;
	using Vulcan.VO;
	using static VulcanVOGUIClasses.Functions;
	using static VulcanRTFuncs.Functions;
	using static global::Library.Functions;
	using static Languages.Language;

	/// <summary>
	/// The OfferedArticleDetailWindow class.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OfferedArticleDetailWindow : OfferedArticleDetailBaseWindow
	{
		public OfferedArticleDetailWindow(params Vulcan.__Usual[] args) : base(args) { }


		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{  })]
		public virtual void Cancel(params @__Usual[] ptrArgs)
		{
			// Ok and Cancel end a modal use of the form with 1 and 0.
			this.EndDialog( 0 );
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{  })]
		public virtual void Ok(params @__Usual[] ptrArgs)
		{
			this.EndDialog( 1 );
		}

		public virtual void Paste(OfferedArticle oOA)
		{
			// Cast to GUIElementDBItemContainer, whose ReLoadPropertyFromItem can read a property
			// from an item other than the bound one.
			GUIElementDBItemContainer oDBContainer = (GUIElementDBItemContainer)oContainer;
			oDBContainer.ReLoadPropertyFromItem(__Usual.op_Implicit(( oOA )),(@__Usual)new __Symbol("MODELNO"));
			oDBContainer.ReLoadPropertyFromItem(__Usual.op_Implicit(( oOA )),(@__Usual)new __Symbol("NAME"));
			oDBContainer.ReLoadPropertyFromItem(__Usual.op_Implicit(( oOA )),(@__Usual)new __Symbol("MODELNAME"));
			oDBContainer.ReLoadPropertyFromItem(__Usual.op_Implicit(( oOA )),(@__Usual)new __Symbol("FABRICATE"));
			oDBContainer.ReLoadPropertyFromItem(__Usual.op_Implicit(( oOA )),(@__Usual)new __Symbol("COMMENT"));
			oDBContainer.ReLoadPropertyFromItem(__Usual.op_Implicit(( oOA )),(@__Usual)new __Symbol("PRICE"));
			oDBContainer.ReLoadPropertyFromItem(__Usual.op_Implicit(( oOA )),(@__Usual)new __Symbol("CURRENCY"));
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{ "oRE" })]
		public override @__Usual Resize(params @__Usual[] ptrArgs)
		{
			var oRE=ptrArgs.Length > 0 ? ptrArgs[0] : default(@__Usual);
			base.Resize(oRE);
			// Only when the form is not modal, the owner is asked to make pane 1 300 pixels wide
			// at the owner's full canvas height.
			if (!(bool)this.IsModal)
			{
				Send( this.Owner, "SetPaneSize", (@__Usual)new Dimension( 300, IVarGet( __Usual.ToObject( IVarGet( __Usual.ToObject( this.Owner ), "CanvasArea" ) ), "Height" ) ), 1 );
			}
			return @__Usual._NIL;
		}

	}
}
