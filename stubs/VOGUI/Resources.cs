// Stand-in for the VO GUI classes' resource and drawing objects (ResourceID, Pointer, Font, Brush,
// Pen, Color, Icon, Bitmap, ImageList, Accelerator): there is no Win32 here, so they only keep
// what they were made with.
using System.Collections.Generic;
using Vulcan;

namespace Vulcan.VO
{
	public class ResourceID : VObject
	{
		public __Usual ID { get; }
		public ResourceID(params __Usual[] args) { ID = Arg(args, 0); }
		/// <summary>
		/// Always a null handle, where the VO GUI resource objects give the Windows handle of the
		/// loaded resource; the other Handle methods in this file do the same.
		/// </summary>
		public unsafe void* Handle(params __Usual[] args) => null;
		public static implicit operator ResourceID(__Usual u) => (ResourceID)u.ToObject();
	}

	public class Pointer : VObject
	{
		public __Usual Type { get; }
		public Pointer(params __Usual[] args) { Type = Arg(args, 0); }
		/// <summary>The pointer kinds by name: the hourglass (5) and the arrow (6) the windows switch between.</summary>
		public enum CursorType { WaitCursor = 5, Arrow = 6 }
		public Pointer(CursorType type) { Type = (int)type; }
		public unsafe void* Handle(params __Usual[] args) => null;
		public static implicit operator Pointer(__Usual u) => (Pointer)u.ToObject();
	}

	public class Font : VObject
	{
		public __Usual PointSize { get; set; }
		public __Usual FaceName { get; set; }
		public bool Bold { get; set; }
		public bool Italic { get; set; }
		public bool Underline { get; set; }
		public bool Normal { get; set; }
		public __Usual Family { get; }
		public Font(params __Usual[] args) { Family = Arg(args, 0); PointSize = Arg(args, 1); FaceName = Arg(args, 2); }
		public unsafe void* Handle(params __Usual[] args) => null;
		/// <summary>
		/// Makes no Windows font and returns NIL, where Font:Create in the VO GUI classes creates
		/// the font from its settings.
		/// </summary>
		public virtual __Usual Create(params __Usual[] args) => __Usual._NIL;
		public static implicit operator Font(__Usual u) => (Font)u.ToObject();
	}

	public class Color : VObject
	{
		public __Usual Red { get; set; }
		public __Usual Green { get; set; }
		public __Usual Blue { get; set; }
		public Color(params __Usual[] args)
		{
			if (args.Length >= 3) { Red = Arg(args, 0); Green = Arg(args, 1); Blue = Arg(args, 2); }
			else { int c = Int(args, 0); Red = c & 0xFF; Green = (c >> 8) & 0xFF; Blue = (c >> 16) & 0xFF; }
		}
		public int ColorRef => (int)Red | ((int)Green << 8) | ((int)Blue << 16);
		public static implicit operator Color(__Usual u) => (Color)u.ToObject();
	}

	public class Brush : VObject
	{
		public __Usual Style { get; }
		public Brush(params __Usual[] args) { Style = Arg(args, 0); }
		public unsafe void* Handle(params __Usual[] args) => null;
		public static implicit operator Brush(__Usual u) => (Brush)u.ToObject();
	}

	public class Pen : VObject
	{
		public Pen(params __Usual[] args) { }
		public unsafe void* Handle(params __Usual[] args) => null;
	}

	public class Icon : VObject
	{
		public __Usual Source { get; }
		public Icon(params __Usual[] args) { Source = Arg(args, 0); }
		public unsafe void* Handle(params __Usual[] args) => null;
		public static implicit operator Icon(__Usual u) => (Icon)u.ToObject();
	}

	public class Bitmap : VObject
	{
		public Bitmap(params __Usual[] args) { }
		public unsafe void* Handle(params __Usual[] args) => null;
		/// <summary>
		/// Always 0 by 0, where the VO Bitmap gives the size of the loaded bitmap.
		/// </summary>
		public Dimension Size => new Dimension(0, 0);
	}

	public class ImageList : VObject
	{
		readonly List<object> _images = new List<object>();
		public ImageList(params __Usual[] args) { }
		public int ImageCount => _images.Count;
		public __Usual Add(params __Usual[] args) { _images.Add(Obj(args, 0)); return _images.Count; }
		public __Usual CreateOverlayImage(params __Usual[] args) => true;
		public unsafe void* Handle(params __Usual[] args) => null;
		// The drag image shown while items are dragged between windows: nothing is drawn here.
		public virtual __Usual DragEnter(__Usual point, object window) => __Usual._NIL;
		public virtual __Usual DragMove(__Usual point, object window) => __Usual._NIL;
		public virtual __Usual DragLeave(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual EndDrag(params __Usual[] args) => __Usual._NIL;
		public static implicit operator ImageList(__Usual u) => (ImageList)u.ToObject();
	}

	public class Accelerator : VObject
	{
		public Accelerator(params __Usual[] args) { }
		public unsafe void* Handle(params __Usual[] args) => null;
	}
}
