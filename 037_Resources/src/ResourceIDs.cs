/*
 * Defines one small ResourceID subclass per named resource, so callers can create an object
 * instead of spelling out a name and a module handle. Each constructor passes its base two values:
 * a fixed name string and the instance handle of the module that holds Resources.Functions,
 * obtained through Marshal.GetHINSTANCE. The classes share no state and need no call order, and
 * every instance works out the handle again when it is constructed. Adding a resource means
 * copying one class and changing its name literal, because the base call, not the class name,
 * decides what is passed on.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

/// <summary>
/// Auto layout lets the runtime order fields freely, and the Auto character set follows the
/// platform default; these classes declare no fields of their own, so the attribute has nothing of
/// theirs to arrange.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_GEAR : ResourceID
{
	/// <summary>
	/// The attribute comes from Vulcan.Internal and lists no parameter names. The params array
	/// accepts any number of __Usual arguments, including none, and the name passed to the base
	/// stays the same whatever is supplied.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_GEAR(params __Usual[] uParams)
		// IDT_GEAR
		: base("IDT_GEAR", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

/// <summary>
/// Class and literal differ only by the Resource_ prefix. Nothing enforces that match, so a renamed
/// class keeps passing its old literal unless the base call is edited too.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_GEARS : ResourceID
{
	/// <summary>
	/// typeof(Resources.Functions).Module selects the module that contains that type, not the one
	/// creating the object. If Resources.Functions moves to another assembly, every class here
	/// passes that assembly's handle instead.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_GEARS(params __Usual[] uParams)
		// IDT_GEARS
		: base("IDT_GEARS", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_WORD : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_WORD(params __Usual[] uParams)
		// IDT_WORD
		: base("IDT_WORD", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_EXCEL : ResourceID
{
	/// <summary>
	/// Marshal.GetHINSTANCE returns an IntPtr; for a module that has no instance handle it returns
	/// -1 rather than throwing, so this constructor does not fail on that case.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_EXCEL(params __Usual[] uParams)
		// IDT_EXCEL
		: base("IDT_EXCEL", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_PDF : ResourceID
{
	/// <summary>
	/// Each new instance calls GetHINSTANCE again rather than caching the handle, so two objects of
	/// this class receive equal handles only because they resolve the same module.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_PDF(params __Usual[] uParams)
		// IDT_PDF
		: base("IDT_PDF", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_BLUE_BRING_TO_FRONT : ResourceID
{
	/// <summary>
	/// Long names such as this one are passed verbatim, underscores and case included. The comment
	/// above the base call repeats the literal and has to be kept in step by hand.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_BLUE_BRING_TO_FRONT(params __Usual[] uParams)
		// IDT_BLUE_BRING_TO_FRONT
		: base("IDT_BLUE_BRING_TO_FRONT", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_SYNC : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_SYNC(params __Usual[] uParams)
		// IDT_SYNC
		: base("IDT_SYNC", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_VIEW_3D : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_VIEW_3D(params __Usual[] uParams)
		// IDT_VIEW_3D
		: base("IDT_VIEW_3D", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_SPLIT_BUTTON_ARROW_DOWN : ResourceID
{
	/// <summary>
	/// Same pattern as the others: one literal, one module handle, and an empty constructor body,
	/// so all behaviour beyond these two arguments belongs to ResourceID.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_SPLIT_BUTTON_ARROW_DOWN(params __Usual[] uParams)
		// IDT_SPLIT_BUTTON_ARROW_DOWN
		: base("IDT_SPLIT_BUTTON_ARROW_DOWN", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_VIEW_3D_ZOOM : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_VIEW_3D_ZOOM(params __Usual[] uParams)
		// IDT_VIEW_3D_ZOOM
		: base("IDT_VIEW_3D_ZOOM", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_PREFERENC : ResourceID
{
	/// <summary>
	/// The literal is passed exactly as written. Changing its spelling here alone would change the
	/// name handed to the base, while the class name stays the same.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_PREFERENC(params __Usual[] uParams)
		// IDT_PREFERENC
		: base("IDT_PREFERENC", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_ADD : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_ADD(params __Usual[] uParams)
		// IDT_ADD
		: base("IDT_ADD", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_IFD : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_IFD(params __Usual[] uParams)
		// IDT_IFD
		: base("IDT_IFD", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_FIND : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_FIND(params __Usual[] uParams)
		// IDT_FIND
		: base("IDT_FIND", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_IMAGES_OVERLAY_16 : ResourceID
{
	/// <summary>
	/// Names ending in _16 are ordinary literals to this code; the suffix is part of the string and
	/// is not parsed or split here.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_IMAGES_OVERLAY_16(params __Usual[] uParams)
		// IDT_IMAGES_OVERLAY_16
		: base("IDT_IMAGES_OVERLAY_16", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_DOCUMENT_NOTE_16 : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_DOCUMENT_NOTE_16(params __Usual[] uParams)
		// IDT_DOCUMENT_NOTE_16
		: base("IDT_DOCUMENT_NOTE_16", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_SHOW_PANE_ABOVE_16 : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_SHOW_PANE_ABOVE_16(params __Usual[] uParams)
		// IDT_SHOW_PANE_ABOVE_16
		: base("IDT_SHOW_PANE_ABOVE_16", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_SHOW_PANE_LEFT : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_SHOW_PANE_LEFT(params __Usual[] uParams)
		// IDT_SHOW_PANE_LEFT
		: base("IDT_SHOW_PANE_LEFT", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_DOCUMENT_ADD : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_DOCUMENT_ADD(params __Usual[] uParams)
		// IDT_DOCUMENT_ADD
		: base("IDT_DOCUMENT_ADD", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_TREE_VIEW_EXPANDED : ResourceID
{
	/// <summary>
	/// Because the constructor body is empty, nothing runs after the base constructor, so any
	/// checking of the name or handle happens there or nowhere.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_TREE_VIEW_EXPANDED(params __Usual[] uParams)
		// IDT_TREE_VIEW_EXPANDED
		: base("IDT_TREE_VIEW_EXPANDED", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_PRINTER : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_PRINTER(params __Usual[] uParams)
		// IDT_PRINTER
		: base("IDT_PRINTER", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_LOG : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_LOG(params __Usual[] uParams)
		// IDT_LOG
		: base("IDT_LOG", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_ZONES : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_ZONES(params __Usual[] uParams)
		// IDT_ZONES
		: base("IDT_ZONES", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_blank : ResourceID
{
	/// <summary>
	/// This class follows the same shape, but its literal does not repeat its class suffix the way
	/// the IDT_ classes do.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public Resource_blank(params __Usual[] uParams)
		// blank
		: base("", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_ZOOM_IN : ResourceID
{
	/// <summary>
	/// IDT_ZOOM_IN and IDT_ZOOM_OUT are separate types with separate literals. Nothing links them,
	/// so each has to be edited on its own.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_ZOOM_IN(params __Usual[] uParams)
		// IDT_ZOOM_IN
		: base("IDT_ZOOM_IN", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_ZOOM_OUT : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_ZOOM_OUT(params __Usual[] uParams)
		// IDT_ZOOM_OUT
		: base("IDT_ZOOM_OUT", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_CUBES_YELLOW : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_CUBES_YELLOW(params __Usual[] uParams)
		// IDT_CUBES_YELLOW
		: base("IDT_CUBES_YELLOW", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_NAV_LEFT_GREEN : ResourceID
{
	/// <summary>
	/// The left and right variants differ only in their literal; a mix-up between them would still
	/// compile, since both pass a plain string.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_NAV_LEFT_GREEN(params __Usual[] uParams)
		// IDT_NAV_LEFT_GREEN
		: base("IDT_NAV_LEFT_GREEN", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_NAV_RIGHT_GREEN : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_NAV_RIGHT_GREEN(params __Usual[] uParams)
		// IDT_NAV_RIGHT_GREEN
		: base("IDT_NAV_RIGHT_GREEN", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_ROW : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_ROW(params __Usual[] uParams)
		// IDT_ROW
		: base("IDT_ROW", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_ARROW_DOWN_BLUE : ResourceID
{
	/// <summary>
	/// Arguments given to this constructor are not forwarded to the base, so extra values do not
	/// alter the name or the handle.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_ARROW_DOWN_BLUE(params __Usual[] uParams)
		// IDT_ARROW_DOWN_BLUE
		: base("IDT_ARROW_DOWN_BLUE", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_ARROW_UP_BLUE : ResourceID
{
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_ARROW_UP_BLUE(params __Usual[] uParams)
		// IDT_ARROW_UP_BLUE
		: base("IDT_ARROW_UP_BLUE", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class Resource_IDT_TEXT_RICH_MARKED : ResourceID
{
	/// <summary>
	/// Like every class above, this one resolves the handle from Resources.Functions at
	/// construction, so that type's assembly must be loaded when the object is created.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public Resource_IDT_TEXT_RICH_MARKED(params __Usual[] uParams)
		// IDT_TEXT_RICH_MARKED
		: base("IDT_TEXT_RICH_MARKED", Marshal.GetHINSTANCE(typeof(Resources.Functions).Module))
	{
	}
}
