// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): points,
// transforms and boxes as plain values. There is no geometry engine: elements carry no solids
// or faces, so geometry queries return empty results.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB {
    public partial class XYZ {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        public static readonly XYZ BasisX = new XYZ(1, 0, 0);
        public static readonly XYZ BasisY = new XYZ(0, 1, 0);
        public static readonly XYZ BasisZ = new XYZ(0, 0, 1);

        public XYZ() : this(0, 0, 0) { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        public XYZ Add(XYZ o) { return new XYZ(X + o.X, Y + o.Y, Z + o.Z); }
        public XYZ Subtract(XYZ o) { return new XYZ(X - o.X, Y - o.Y, Z - o.Z); }
        public XYZ Multiply(double f) { return new XYZ(X * f, Y * f, Z * f); }
        internal double GetLength() { return Math.Sqrt(X * X + Y * Y + Z * Z); }

        public static XYZ operator +(XYZ a, XYZ b) { return a.Add(b); }
        public static XYZ operator -(XYZ a, XYZ b) { return a.Subtract(b); }
        public static XYZ operator *(XYZ a, double f) { return a.Multiply(f); }

        public override string ToString() { return string.Format("({0}, {1}, {2})", X, Y, Z); }
    }

    public class UV {
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; private set; }
        public double V { get; private set; }
    }

    /// <summary>A closed loop of room-bounding lines on a plan; without a geometry engine no loop is
    /// known to be closed, so no point inside can be found.</summary>
    public class PlanCircuit {
        /// <summary>
        /// Always throws, even for a circuit the host would find closed. Any caller that places a
        /// room at the circuit's inside point has to handle this exception.
        /// </summary>
        public UV GetPointInside() {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The circuit is not closed.");
        }
    }

    /// <summary>An affine transform: a rotation (the three basis vectors) and an origin.</summary>
    public class Transform {
        public Transform(Transform source) {
            Origin = source.Origin;
            BasisX = source.BasisX;
            BasisY = source.BasisY;
            BasisZ = source.BasisZ;
        }

        private Transform() { }

        public static Transform Identity {
            get { return new Transform { Origin = XYZ.Zero, BasisX = XYZ.BasisX, BasisY = XYZ.BasisY, BasisZ = XYZ.BasisZ }; }
        }

        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }

        public static Transform CreateRotation(XYZ axis, double angle) {
            // Rotation about an axis through the origin (Rodrigues' formula).
            double len = axis.GetLength(), x = axis.X / len, y = axis.Y / len, z = axis.Z / len;
            double c = Math.Cos(angle), s = Math.Sin(angle), k = 1 - c;
            return new Transform {
                Origin = XYZ.Zero,
                BasisX = new XYZ(c + x * x * k, y * x * k + z * s, z * x * k - y * s),
                BasisY = new XYZ(x * y * k - z * s, c + y * y * k, z * y * k + x * s),
                BasisZ = new XYZ(x * z * k + y * s, y * z * k - x * s, c + z * z * k),
            };
        }

        public XYZ OfPoint(XYZ p) { return OfVector(p) + Origin; }
        public XYZ OfVector(XYZ v) { return BasisX * v.X + BasisY * v.Y + BasisZ * v.Z; }

        public Transform Multiply(Transform right) {
            return new Transform { Origin = OfPoint(right.Origin), BasisX = OfVector(right.BasisX), BasisY = OfVector(right.BasisY), BasisZ = OfVector(right.BasisZ) };
        }

        public Transform Inverse {
            get {
                // The basis is orthonormal here, so the inverse rotation is the transpose.
                var bx = new XYZ(BasisX.X, BasisY.X, BasisZ.X);
                var by = new XYZ(BasisX.Y, BasisY.Y, BasisZ.Y);
                var bz = new XYZ(BasisX.Z, BasisY.Z, BasisZ.Z);
                var t = new Transform { Origin = XYZ.Zero, BasisX = bx, BasisY = by, BasisZ = bz };
                t.Origin = t.OfVector(Origin) * -1;
                return t;
            }
        }
    }

    public class BoundingBoxXYZ {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
        public Transform Transform { get; set; } = Transform.Identity;
    }

    public abstract class GeometryObject {
    }

    public abstract partial class Curve : GeometryObject {
        internal readonly XYZ[] Ends = new XYZ[2];
        public XYZ GetEndPoint(int index) { return Ends[index]; }
    }

    public class Line : Curve {
        private Line() { }
        /// <summary>
        /// No length check is made, so identical or nearly identical end points are accepted. The
        /// host throws when the curve would be too short.
        /// </summary>
        public static Line CreateBound(XYZ start, XYZ end) {
            var l = new Line();
            l.Ends[0] = start;
            l.Ends[1] = end;
            return l;
        }
    }

    public class CurveLoop : IEnumerable<Curve> {
        private readonly List<Curve> curves = new List<Curve>();
        public static CurveLoop Create(IList<Curve> curves) { var c = new CurveLoop(); c.curves.AddRange(curves); return c; }
        public IEnumerator<Curve> GetEnumerator() { return curves.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class Solid : GeometryObject {
        /// <summary>
        /// Always zero, where the host returns the volume the solid encloses.
        /// </summary>
        public double Volume { get { return 0; } }
    }

    public partial class Face : GeometryObject {
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject> {
        public IEnumerator<GeometryObject> GetEnumerator() { return new List<GeometryObject>().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Options {
        public View View { get; set; }
    }
}
