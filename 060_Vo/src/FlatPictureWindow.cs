/*
 * Shows pictures in a picture window that reports a draw size to its owner. The width comes from
 * the current Size, and the height is 500 when images are loaded and 80 when there are none. After
 * loading or adding images, it sends ResizeAndMove to Owner with the position stored through the
 * Position setter. ShowImageFullSize opens the current image in a separate ImageWindow.
 */
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using RT = VulcanRTFuncs.Functions;
using FabPaintLib = EvmeTro.FabPaintLib;
#pragma warning disable 219

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class FlatPictureWindow : PictureWindow
{
	protected Dimension oDrawSize;
	protected int nPosition;

	[ClipperCallingConvention(new string[] { "aFiles" })]
	public override void _AddImages(params __Usual[] a)
	{
		__Usual aFiles = default(__Usual);
		if (a != null && a.Length > 0)
		{
			aFiles = a[0];
		}
		base._AddImages(aFiles);
		// The size is updated and the owner notified only if images exist afterwards. An empty
		// result leaves oDrawSize unchanged and sends nothing.
		if (!RT.Empty(aImages))
		{
			oDrawSize = new Dimension(RT.IVarGet(__Usual.ToObject(Size), "Width"), 500);
			RT.__InternalSend(Owner, "ResizeAndMove", new __Usual[] { nPosition });
		}
	}

	public virtual Dimension DrawSize
	{
		get { return oDrawSize; }
	}

	public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
	{
		bool lReturn;

		lReturn = base.Load(oFieldDataManager, lForceReload);

		if (!RT.Empty(aImages))
		{
			oDrawSize = new Dimension(RT.IVarGet(__Usual.ToObject(Size), "Width"), 500);
		}
		else
		{
			oDrawSize = new Dimension(RT.IVarGet(__Usual.ToObject(Size), "Width"), 80);
		}

		// Unlike _AddImages, Load notifies the owner every time, even with no images, so the owner
		// can shrink the window to the 80 height.
		RT.__InternalSend(Owner, "ResizeAndMove", new __Usual[] { nPosition });

		return lReturn;
	}

	public override int Position
	{
		set { nPosition = value; }
	}

	[ClipperCallingConvention(new string[] { })]
	public override void ShowImageFullSize(params __Usual[] a)
	{
		FabPaintLib oImage;
		ImageWindow oPW;

		oImage = oImgControl.Image;
		if (!RT.Empty(__Usual.op_Implicit(oImage)) && oImage.IsValid)
		{
			oPW = new ImageWindow(oProject.ShellWindow, oImage.Copy(0));
			// For nSelectedImage 2 the caption becomes the window caption followed by " [", the
			// LANG_PICTURE text, " 2]".
			oPW.Caption = Caption + " [" + Torvoza.Galtenix.Language.Language.GetLang("LANG_PICTURE") + " " + RT.AsString(nSelectedImage) + "]";

			oPW.Show();
		}
	}
}
