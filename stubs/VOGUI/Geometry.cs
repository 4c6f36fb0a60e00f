// Stand-in for the VO GUI classes' geometry types (Point, Dimension, BoundingBox, Range, Selection):
// the values the code builds and reads back.
using Vulcan;

namespace Vulcan.VO
{
	public class Point : VObject
	{
		public int X { get; set; }
		public int Y { get; set; }
		public Point(params __Usual[] args) { X = Int(args, 0); Y = Int(args, 1); }
		public static implicit operator Point(__Usual u) => (Point)u.ToObject();
	}

	public class Dimension : VObject
	{
		public int Width { get; set; }
		public int Height { get; set; }
		public Dimension(params __Usual[] args) { Width = Int(args, 0); Height = Int(args, 1); }
		public static implicit operator Dimension(__Usual u) => (Dimension)u.ToObject();
	}

	public class BoundingBox : VObject
	{
		public int Left { get; set; }
		public int Bottom { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public BoundingBox(params __Usual[] args)
		{
			if (Obj(args, 0) is Point p)
			{
				Left = p.X; Bottom = p.Y;
				if (Obj(args, 1) is Dimension d) { Width = d.Width; Height = d.Height; }
				else if (Obj(args, 1) is Point q) { Width = q.X - p.X; Height = q.Y - p.Y; }
			}
			else { Left = Int(args, 0); Bottom = Int(args, 1); Width = Int(args, 2); Height = Int(args, 3); }
		}
		public int Right { get => Left + Width; set => Width = value - Left; }
		public int Top { get => Bottom + Height; set => Height = value - Bottom; }
		public Point Origin { get => new Point(Left, Bottom); set { Left = value.X; Bottom = value.Y; } }
		public Dimension Size { get => new Dimension(Width, Height); set { Width = value.Width; Height = value.Height; } }
		public Point Extent => new Point(Right, Top);
		/// <summary>Whether the point lies in the box (edges included).</summary>
		public bool PointInside(params __Usual[] args) => Obj(args, 0) is Point p && p.X >= Left && p.X <= Right && p.Y >= Bottom && p.Y <= Top;
		public static implicit operator BoundingBox(__Usual u) => (BoundingBox)u.ToObject();
	}

	public class Range : VObject
	{
		public int Min { get; set; }
		public int Max { get; set; }
		public Range(params __Usual[] args) { Min = Int(args, 0); Max = Int(args, 1); }
		public static implicit operator Range(__Usual u) => (Range)u.ToObject();
	}

	public class Selection : VObject
	{
		public int Start { get; set; }
		public int Finish { get; set; }
		public Selection(params __Usual[] args) { Start = Int(args, 0); Finish = Int(args, 1); }
		public static implicit operator Selection(__Usual u) => (Selection)u.ToObject();
	}
}
