/*
 * Finds which elements of the given categories lie inside a Revit room or MEP space, including
 * elements that come from another document placed by a transform. The public FamilyInstances
 * overloads hand off to FamilyInstancesInRoomGeometry, which narrows the candidates by category,
 * box overlap, phase and design option, then asks BelongsToSpatialElement about each one. For a
 * family instance, that method first checks the room or space Revit records on it. It then tests a
 * location point in the room document. Last, when any tolerance preference is above zero, it
 * probes eight nearby points and checks that a family instance faces the room. Throughout, the
 * transform maps instances-document coordinates into the room's document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Exceptions;
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;
using Space = Autodesk.Revit.DB.Mechanical.Space;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;

namespace Torvoza.Galtenix.Revit.RevitServices
{
  public static partial class InstancesInRoomExtension
  {
    /// <summary>
    /// Same-document form: it passes the room's own document, the identity transform and no room
    /// key definition. A null result from the worker comes back as an empty sequence.
    /// </summary>
    public static IEnumerable<Element> FamilyInstances(this SpatialElement room, IEnumerable<Category> categories)
    {
      var instances = FamilyInstancesInRoomGeometry(room, categories, room.Document, Transform.Identity, null) ??
        Enumerable.Empty<FamilyInstance>();
      return instances;
    }

    /// <summary>
    /// instancesDocumentTransform must map points of instancesDocument into the room's document.
    /// When the worker finds nothing it can search, its null becomes an empty sequence.
    /// </summary>
    public static IEnumerable<Element> FamilyInstances(this SpatialElement room,
      IEnumerable<Category> categories,
      IExternalAttributeDefinition rvtRoomIdDef,
      Document instancesDocument,
      Transform instancesDocumentTransform)
    {
      return FamilyInstancesInRoomGeometry(room,
        categories,
        instancesDocument,
        instancesDocumentTransform,
        rvtRoomIdDef) ?? Enumerable.Empty<Element>();
    }

    /// <summary>
    /// The instances of the categories that lie in the room or space: those whose box touches the
    /// room's box (carried into the instances document), present in the room's phase (matched by
    /// name in a linked document), in the main model or a primary design option, and placed in the
    /// element by BelongsToSpatialElement with the ceiling, floor and boundary tolerances of the
    /// plug-in's options (revit-*-tolerance, en-US numbers; 0 when unset). Null when the element has
    /// no box or the linked document has no phase of that name.
    /// </summary>
    private static IEnumerable<Element> FamilyInstancesInRoomGeometry(SpatialElement element,
      IEnumerable<Category> categories,
      Document instancesDocument,
      Transform instancesDocumentTransform,
      IExternalAttributeDefinition roomKeyAttributeDefinition)
    {
      // Without a box there is no outline to collect by, so the lookup stops with null.
      var roomBox = element.get_BoundingBox(null);
      if (roomBox == null)
        return null;

      var epsilonCeiling = ReadTolerance(Torvoza.Galtenix.Classes.PluginConstants.RevitRoomCeilingTolerance);
      var epsilonFloor = ReadTolerance(Torvoza.Galtenix.Classes.PluginConstants.RevitRoomFloorTolerance);
      var epsilonPerimeter = ReadTolerance(Torvoza.Galtenix.Classes.PluginConstants.RevitRoomBoundryTolerance);

      // The transform carries instance-document coordinates into the room document, so its inverse
      // brings the room box corners the other way.
      var toInstancesDoc = instancesDocumentTransform.Inverse;
      var min = toInstancesDoc.OfPoint(roomBox.Min);
      var max = toInstancesDoc.OfPoint(roomBox.Max);
      var outline = new Outline(min, max);
      // A rotated or mirrored transform can swap corner coordinates, leaving min above max on some
      // axis. For example, a half turn about Z maps Min (0,0,0) and Max (4,2,3) to (0,0,0) and
      // (-4,-2,3), so the outline is rebuilt from per-axis minima and maxima.
      if (outline.IsEmpty)
      {
        outline = new Outline(
          new XYZ(Math.Min(min.X, max.X), Math.Min(min.Y, max.Y), Math.Min(min.Z, max.Z)),
          new XYZ(Math.Max(min.X, max.X), Math.Max(min.Y, max.Y), Math.Max(min.Z, max.Z)));
        if (outline.IsEmpty)
          return null;
      }

      // A candidate passes if it is in any one of the categories and its box overlaps the outline.
      // This is only a coarse cut, and the finer tests below still decide.
      var categoryFilter = new LogicalOrFilter(categories.Select(category => (ElementFilter) new ElementCategoryFilter(category.Id)).ToList());
      var instances = new FilteredElementCollector(instancesDocument)
        .WherePasses(new LogicalAndFilter(categoryFilter, new BoundingBoxIntersectsFilter(outline)))
        .ToElements();

      // The phase is read from the room's own document. A phase Id from that document means
      // nothing in a linked one, so the phase of the same exact name is looked up there instead.
      // If no phase has that name, the whole lookup returns null.
      var phase = element.Document.GetElement(element.get_Parameter(BuiltInParameter.ROOM_PHASE).AsElementId()) as Phase;
      if (phase != null && !Equals(instancesDocument, element.Document))
      {
        phase = instancesDocument.Phases.Cast<Phase>().FirstOrDefault(p => p.Name == phase.Name);
        if (phase == null)
          return null;
      }

      var result = new List<Element>();
      foreach (var instance in instances)
      {
        // When the room has no phase, every candidate skips the phase check.
        if (phase != null)
        {
          var status = instance.GetPhaseStatus(phase.Id);
          // A candidate is kept only when its status falls strictly between None and Invalid in
          // the enum's order.
          if (!(status > ElementOnPhaseStatus.None && status < ElementOnPhaseStatus.Invalid))
            continue;
        }

        // Elements in no design option have a null DesignOption and are kept.
        if (instance.DesignOption != null && !instance.DesignOption.IsPrimary)
          continue;

        if (BelongsToSpatialElement(element, instancesDocumentTransform, epsilonCeiling, epsilonFloor, epsilonPerimeter,
              instance, phase, roomKeyAttributeDefinition))
        {
          result.Add(instance);
        }
      }

      return result;
    }

    /// <summary>
    /// A missing or unparsable preference gives 0.0, which switches that tolerance off. Parsing
    /// with en-us fixes the decimal point, so "0.5" reads the same under any system locale.
    /// </summary>
    private static double ReadTolerance(string preference)
    {
      double tolerance;
      return double.TryParse(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.GetPreferenceValue(preference), NumberStyles.Float,
        CultureInfo.CreateSpecificCulture("en-us"), out tolerance) ? tolerance : 0.0;
    }

    private static bool BelongsToSpatialElement(SpatialElement element,
      Transform toRoomDoc,
      double epsilonCeiling,
      double epsilonFloor,
      double epsilonPerimeter,
      Element instance, Phase currentPhase,
      IExternalAttributeDefinition roomKeyAttributeDefinition)
    {
      XYZ point = null;
      XYZ fallbackPoint = null;

      // Despite its name, this flag is true for a point-placed family instance that has no host. A
      // hosted point-based instance gets no point here and is later tested at its box centre.
      var isHosted = instance is FamilyInstance &&
                     instance.Location is LocationPoint &&
                     ((FamilyInstance) instance).Host == null;
      if (isHosted)
      {
        point = ((LocationPoint) instance.Location).Point;
      }
      else
      {
        var instanceCalculationCurve = instance.Location as LocationCurve;
        if (instanceCalculationCurve != null)
        {
          // Line-based elements are tested at their start point, not at their midpoint.
          point = instanceCalculationCurve.Curve.GetEndPoint(0);
        }
      }

      var bbox = instance.get_BoundingBox(null);
      if (bbox != null)
      {
        // This is the box centre; for example, Min (0,0,0) and Max (2,4,6) give (1,2,3). It is
        // used only when the element has neither a point location nor a curve.
        fallbackPoint = (bbox.Max.Add(bbox.Min))
          .Divide(2);
      }

      var room = element as Room;
      if (room != null)
      {
        if (instance is FamilyInstance)
        {
          var instanceFi = (FamilyInstance) instance;
          if (instance.Document.Equals(room.Document))
          {
            try
            {
              // special scenario cross-document not needed to be handled
              var roomForInstance = currentPhase != null ? instanceFi.get_ToRoom(currentPhase) : null;
              // ToRoom, then FromRoom, then Room are asked in that order, and the first non-null
              // one decides outright. So an instance whose ToRoom is another room returns false
              // even if its point lies in this room. With no phase, all three are skipped and the
              // point tests decide.
              if (roomForInstance != null)
              {
                return roomForInstance.Id == room.Id;
              }

              roomForInstance = currentPhase != null ? instanceFi.get_FromRoom(currentPhase) : null;
              if (roomForInstance != null)
              {
                return roomForInstance.Id == room.Id;
              }

              roomForInstance = currentPhase != null ? instanceFi.get_Room(currentPhase) : null;
              if (roomForInstance != null)
              {
                return roomForInstance.Id == room.Id;
              }
            }
            catch (InvalidOperationException)
            {
              // Ignoring cases where is fetching element assigned to the current instance that does not have a phase assignment
            }
          }
          else
          {
            // distinguish cross-document scenario
            try
            {
              Room roomForInstance;
              // Without a phase, the phase-free properties are read in the same order.
              roomForInstance = currentPhase != null ? instanceFi.get_ToRoom(currentPhase) : instanceFi.ToRoom;
              if (roomForInstance == null)
              {
                roomForInstance = currentPhase != null ? instanceFi.get_FromRoom(currentPhase) : instanceFi.FromRoom;

                if (roomForInstance == null)
                {
                  roomForInstance = currentPhase != null ? instanceFi.get_Room(currentPhase) : instanceFi.Room;
                }
              }

              if (roomForInstance != null)
              {
                // With no key definition the reference key is null, so the key comparison below
                // never matches.
                var refrenceRoomKeyValue = roomKeyAttributeDefinition != null
                  ? room.Document.GetElementKeyValue(room, roomKeyAttributeDefinition)
                  : null;

                var instanceRoomKeyValue = instanceFi.Document.GetElementKeyValue(roomForInstance,
                  roomKeyAttributeDefinition);
                // Equal keys from the two documents identify the same room across the link.
                if (refrenceRoomKeyValue != null && refrenceRoomKeyValue.Equals(instanceRoomKeyValue))
                {
                  return true;
                }

                // Failing a key match, the linked room's location point, carried into the room
                // document, decides the answer outright. Only a recorded room without a location
                // point falls through to the instance's own point tests.
                var innerNetRoomLocation = roomForInstance.Location as LocationPoint;
                if (innerNetRoomLocation != null)
                {
                  var innerNetRoomPoint = innerNetRoomLocation.Point;
                  var innerNetRoomFallbackPoint = toRoomDoc.OfPoint(innerNetRoomPoint);
                  return room.IsPointInRoom(innerNetRoomFallbackPoint);
                }
              }
            }
            catch (InvalidOperationException)
            {
              // Ignoring cases where is fetching element assigned to the current instance that does not have a phase assignment
            }
          }
        }

        // The location point or curve start is preferred over the box centre. Either one is in
        // instance-document coordinates and must be moved by toRoomDoc before IsPointInRoom.
        var cCanonicalFallbackPoint = point != null
          ? toRoomDoc.OfPoint(point)
          : (fallbackPoint != null ? toRoomDoc.OfPoint(fallbackPoint) : null);

        if (cCanonicalFallbackPoint != null && room.IsPointInRoom(cCanonicalFallbackPoint))
        {
          return true;
        }

        // The edge probe runs only when some tolerance is set; with all three at zero the element
        // counts as outside.
        if (epsilonCeiling > 0 || epsilonFloor > 0 || epsilonPerimeter > 0)
        {
          if (cCanonicalFallbackPoint != null &&
              TestForItemOnWallEdge(cCanonicalFallbackPoint, room, epsilonCeiling, epsilonFloor, epsilonPerimeter))
          {
            // An edge hit can come from an item on the far side of a wall, so a family instance
            // must also face the room. Its facing vector is moved into the room document first.
            // Other elements are accepted on the edge hit alone.
            if (instance is FamilyInstance)
            {
              // apply room directionality
              // The facing orientation is moved into the room document before the facing
              // test.
              var facingVector = toRoomDoc.OfVector(((FamilyInstance) instance).FacingOrientation);
              return TestEqmntFacingRoom(room, cCanonicalFallbackPoint, facingVector, toRoomDoc.BasisZ);
            }

            return true;
          }
        }
      }
      else if (element is Space)
      {
        var sElement = (Space) element;
        try
        {
          // An element that is not a family instance yields null here and goes straight to the
          // point tests. Unlike the room branch, a recorded space other than this one does not
          // reject the element.
          var sp = currentPhase == null ? (instance as FamilyInstance)?.Space : (instance as FamilyInstance)?.get_Space(currentPhase);
          if (sp != null && sp.Id == sElement.Id)
            return true;
        }
        catch (InvalidOperationException)
        {
          // Ignoring cases where is fetching element assigned to the current instance that does not have a phase assignment
        }

        var tCanonicalFallbackPoint =
          point != null
            ? toRoomDoc.OfPoint(point)
            : (fallbackPoint != null ? toRoomDoc.OfPoint(fallbackPoint) : null);
        if (tCanonicalFallbackPoint != null && sElement.IsPointInSpace(tCanonicalFallbackPoint))
        {
          return true;
        }

        // This is the same edge probe and facing test as for rooms, using space membership
        // instead.
        if (epsilonCeiling > 0 || epsilonFloor > 0 || epsilonPerimeter > 0)
        {
          if (tCanonicalFallbackPoint != null &&
              TestForItemOnWallEdge(
                tCanonicalFallbackPoint, sElement, epsilonCeiling, epsilonFloor, epsilonPerimeter))
          {
            if (instance is FamilyInstance)
            {
              // apply room directionality
              var facingVector = toRoomDoc.OfVector(((FamilyInstance) instance).FacingOrientation);
              return TestEqmntFacingRoom(sElement, tCanonicalFallbackPoint, facingVector, toRoomDoc.BasisZ);
            }

            return true;
          }
        }
      }


      return false;
    }

    /// <summary>
    /// Delegates to RevitElementContainmentProvider and returns null when its result has no value.
    /// </summary>
    public static Room DetermineRoom(this FamilyInstance instance, IRevitCommandData data)
    {
      var containingRoom = new RevitElementContainmentProvider(data).DetermineRoomContaining(instance);
      return containingRoom.HasValue ? containingRoom.Value : null;
    }

    /// <summary>
    /// Compares directions in the plane normal to basisZ. AngleOnPlaneTo gives an angle from 0 up
    /// to 2π, so the test accepts anything within a quarter turn on either side. For example,
    /// facing straight at the room centre gives 0 (true), facing away gives π (false), and exactly
    /// π/2 is false.
    /// </summary>
    public static bool TestEqmntFacingRoom(SpatialElement roomOrSpace, XYZ eqmntCenterPoint, XYZ eqmntFacingVector,
      XYZ basisZ)
    {
      // The centre of the room's box stands in for the room. The point and vector passed in must
      // already be in that room's document coordinates.
      var rBbox = roomOrSpace.get_BoundingBox(null);
      var roomCenter = (rBbox.Max.Add(rBbox.Min))
        .Divide(2);

      var directionToRoom = roomCenter.Subtract(eqmntCenterPoint)
        .Normalize();
      var directionAngleToRoom = directionToRoom.AngleOnPlaneTo(eqmntFacingVector, basisZ);
      // return true if the element is facing the room vs away from it.
      var testForFacingRoom = directionAngleToRoom < Math.PI / 2.0 || directionAngleToRoom > Math.PI * 1.5;
      return testForFacingRoom;
    }


    /// <summary>
    /// Probes eight points: the four diagonal corners of a square 2·perimeter wide around the
    /// point, once lowered by the ceiling tolerance and once raised by the floor tolerance. For
    /// example, point (10,5,3) with perimeter 0.5, ceiling 0.2 and floor 0.1 tests (10.5,5.5,2.8)
    /// through (9.5,4.5,3.1). One probe inside the room is enough.
    /// </summary>
    private static bool TestForItemOnWallEdge(XYZ point, Room room, double epsilonCeiling, double epsilonFloor,
      double epsilonPerimeter)
    {
      var testsDown = new List<Tuple<double, double, double>>
      {
        new Tuple<double, double, double>(epsilonPerimeter, epsilonPerimeter, -epsilonCeiling),
        new Tuple<double, double, double>(epsilonPerimeter, -epsilonPerimeter, -epsilonCeiling),
        new Tuple<double, double, double>(-epsilonPerimeter, epsilonPerimeter, -epsilonCeiling),
        new Tuple<double, double, double>(-epsilonPerimeter, -epsilonPerimeter, -epsilonCeiling),
        new Tuple<double, double, double>(epsilonPerimeter, epsilonPerimeter, epsilonFloor),
        new Tuple<double, double, double>(epsilonPerimeter, -epsilonPerimeter, epsilonFloor),
        new Tuple<double, double, double>(-epsilonPerimeter, epsilonPerimeter, epsilonFloor),
        new Tuple<double, double, double>(-epsilonPerimeter, -epsilonPerimeter, epsilonFloor)
      };
      // The probe points are built lazily, so Any stops at the first point inside the room.
      var testPoints = testsDown.Select(x => new XYZ(point.X + x.Item1, point.Y + x.Item2, point.Z + x.Item3));

      return testPoints.Any(room.IsPointInRoom);
    }

    /// <summary>
    /// Uses the same eight probe points as the Room overload, checked with IsPointInSpace.
    /// </summary>
    private static bool TestForItemOnWallEdge(XYZ point, Space room, double epsilonCeiling, double epsilonFloor,
      double epsilonPerimeter)
    {
      var testsDown = new List<Tuple<double, double, double>>
      {
        new Tuple<double, double, double>(epsilonPerimeter, epsilonPerimeter, -epsilonCeiling),
        new Tuple<double, double, double>(epsilonPerimeter, -epsilonPerimeter, -epsilonCeiling),
        new Tuple<double, double, double>(-epsilonPerimeter, epsilonPerimeter, -epsilonCeiling),
        new Tuple<double, double, double>(-epsilonPerimeter, -epsilonPerimeter, -epsilonCeiling),
        new Tuple<double, double, double>(epsilonPerimeter, epsilonPerimeter, epsilonFloor),
        new Tuple<double, double, double>(epsilonPerimeter, -epsilonPerimeter, epsilonFloor),
        new Tuple<double, double, double>(-epsilonPerimeter, epsilonPerimeter, epsilonFloor),
        new Tuple<double, double, double>(-epsilonPerimeter, -epsilonPerimeter, epsilonFloor)
      };
      var testPoints = testsDown.Select(x => new XYZ(point.X + x.Item1, point.Y + x.Item2, point.Z + x.Item3));

      return testPoints.Any(room.IsPointInSpace);
    }
  }
}
