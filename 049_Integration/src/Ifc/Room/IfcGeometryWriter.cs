/*
 * Builds the IFC geometry for a space as a square box and attaches it to that space.
 * CreateSpaceVolume creates every entity through the shared Writer, which takes an initializer for
 * each one. The method turns an area into a square footprint polyline, extrudes it, gives it a
 * coloured surface style, and wraps it as a body and a bounding-box representation. It then places
 * the space along the x axis. It returns the next x position through xEnd, so a caller can lay
 * spaces out one after another by passing each xEnd as the next xPos.
 */
using System;
using Ifc.Base;
using Ifc.Base.IfcClasses;

namespace Integration.Ifc.Room
{
    public class IfcGeometryWriter
    {
        /// <summary>
        /// Every entity this class creates goes through the given writer, including the small
        /// points and directions from the helpers below.
        /// </summary>
        public IfcGeometryWriter(IIfcWriter writer)
        {
            Writer = writer;
        }

        public IIfcWriter Writer { get; }

        /// <summary>
        /// Colour components and alpha are expected on a 0 to 255 scale. The output xEnd is always
        /// xPos plus the computed side length.
        /// </summary>
        public void CreateSpaceVolume(IfcSpace spaceObject, IfcGeometricRepresentationContext geometricContext,
            int red, int green, int blue, int alpha,
            double area,
            double xPos, double yPos, out double xEnd)
        {
            // A zero or negative area falls back to 5, which gives a side of about 2236.07.
            if (area <= 0)
            {
                area = 5;
            }

            // This check runs before any Writer.New call, so a space that already has a
            // representation gets no new geometry entities.
            if (spaceObject.Representation != null)
            {
                throw new ArgumentException($"Can not replace existing geometry for space {spaceObject.Name}, {spaceObject.GlobalId}");
            }

            // The footprint is square with the requested area, scaled by 1000; for example, area 4
            // gives side 2000.
            var side = Math.Sqrt(area) * 1000;

            var polyline = Writer.New<IfcPolyline>(x =>
            {
                // The first point is repeated at the end so the four-corner polyline forms a
                // closed loop, as the AREA profile below requires.
                x.Points = new Aggregate<IfcCartesianPoint>(new[] {
                    CreatePointId2D(0,0),
                    CreatePointId2D(0,side),
                    CreatePointId2D(side,side),
                    CreatePointId2D(side,0),
                    CreatePointId2D(0,0),
                });
            });

            var arbitraryClosedProfileDef = Writer.New<IfcArbitraryClosedProfileDef>(x =>
            {
                x.ProfileType = IfcProfileTypeEnum.AREA;
                x.OuterCurve = polyline;
            });

            // The solid's own placement is the identity frame, so the extrusion starts at the
            // profile's local origin.
            var axis2Placement3D = Writer.New<IfcAxis2Placement3D>(x =>
            {
                x.Axis = CreateDirection(0, 0, 1);
                x.RefDirection = CreateDirection(1, 0, 0);
                x.Location = CreatePointId3D(0, 0, 0);
            });

            var extrudedAreaSolid = Writer.New<IfcExtrudedAreaSolid>(x =>
            {
                // The fixed height of 2400 is reused as ZDim of the bounding box, so both values
                // must change together.
                x.Depth = 2400;
                x.SweptArea = arbitraryClosedProfileDef;
                x.Position = axis2Placement3D;
                x.ExtrudedDirection = CreateDirection(0, 0, 1);
            });

            var presentationStyleAssignment = Writer.New<IfcPresentationStyleAssignment>(x =>
            {
                x.Styles = new Aggregate<object>(new[]
                {
                    Writer.New<IfcSurfaceStyle>(p => {

                        p.Styles = new Aggregate<object>(new[]
                        {
                            Writer.New<IfcSurfaceStyleRendering>(r =>
                            {
                                r.SurfaceColour = Writer.New<IfcColourRgb>(c =>
                                {
                                    // Each channel is scaled to the 0..1 range IFC colours use, so
                                    // 255 gives 1.0 and 128 gives about 0.502.
                                    c.Red = Convert.ToDouble(red)/255;
                                    c.Green = Convert.ToDouble(green)/255;
                                    c.Blue = Convert.ToDouble(blue)/255;
                                });
                                // Alpha is written directly as transparency, so a higher alpha
                                // makes the surface more transparent; for example, alpha 51 gives
                                // 0.2.
                                r.Transparency = Convert.ToDouble(alpha) / 255;
                            })
                        });
                    })
                });
            });

            Writer.New<IfcStyledItem>(x =>
            {
                x.Styles = new Aggregate<IfcPresentationStyleAssignment>(new[] { presentationStyleAssignment });
                x.Item = extrudedAreaSolid;
            });

            var body = Writer.New<IfcShapeRepresentation>(x =>
            {
                x.RepresentationIdentifier = "Body";
                x.ContextOfItems = geometricContext;
                x.RepresentationType = "SweptSolid";
                x.Items = new Aggregate<IfcRepresentationItem>(new[] { extrudedAreaSolid });
            });

            var boundingBox = Writer.New<IfcBoundingBox>(x =>
            {
                // The corner sits at the local origin, so the box spans the solid's footprint.
                x.Corner = CreatePointId3D(0, 0, 0);
                x.XDim = side;
                x.YDim = side;
                x.ZDim = 2400;
            });

            // The empty identifier and the "BoundingBox" type mark this as the secondary
            // representation beside the swept-solid body.
            var box = Writer.New<IfcShapeRepresentation>(x =>
            {
                x.RepresentationIdentifier = string.Empty;
                x.ContextOfItems = geometricContext;
                x.RepresentationType = "BoundingBox";
                x.Items = new Aggregate<IfcRepresentationItem>(new[] { boundingBox });
            });

            var shape = Writer.New<IfcProductDefinitionShape>(x =>
            {
                x.Name = "Generated by galteNix";
                x.Representations = new Aggregate<IfcRepresentation>(new[] { body, box });
            });
            
            var localAxis2Placement3D = Writer.New<IfcAxis2Placement3D>(x =>
            {
                // The space origin is shifted by xPos + side, the same value returned as xEnd.
                x.Location = CreatePointId3D(xPos + side, 0, 0);
                x.Axis = CreateDirection(0, 0, 1);
                // With the z axis kept and the reference direction set to y, the local x axis
                // points along global y, which rotates the footprint by 90 degrees.
                x.RefDirection = CreateDirection(0, 1, 0);
            });

            var localPlacement = Writer.New<IfcLocalPlacement>(x =>
            {
                x.RelativePlacement = localAxis2Placement3D;
            });

            spaceObject.Representation = shape;
            spaceObject.ObjectPlacement = localPlacement;

            xEnd = xPos + side;
        }

        /// <summary>
        /// Each call creates a new point entity, so no points are shared between the geometry
        /// items.
        /// </summary>
        IfcCartesianPoint CreatePointId2D(double x, double y)
        {
            return Writer.New<IfcCartesianPoint>(p => p.Coordinates = new Aggregate<IfcLengthMeasure>(new IfcLengthMeasure[] { x, y }));
        }

        IfcCartesianPoint CreatePointId3D(double x, double y, double z)
        {
            return Writer.New<IfcCartesianPoint>(p => p.Coordinates = new Aggregate<IfcLengthMeasure>(new IfcLengthMeasure[] { x, y, z }));
        }

        IfcDirection CreateDirection(double x, double y, double z)
        {
            return Writer.New<IfcDirection>(d => d.DirectionRatios = new Aggregate<double?>(new double?[] { x, y, z }));
        }
    }
}
