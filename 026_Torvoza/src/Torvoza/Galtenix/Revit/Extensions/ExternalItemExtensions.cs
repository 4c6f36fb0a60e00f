/*
 * Type tests for external items and linked items. A spatial-element wrapper counts as a room, area
 * or space according to the runtime type of its wrapped Revit element. A system wrapper counts
 * only when its wrapped element is non-null. The linked-item checks pair both sides: a Galtenix
 * Room with a Revit room or space, and a RoomLevel with a Revit area.
 */
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Domain;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Classes;
using System;

namespace Torvoza.Galtenix.Revit.Extensions
{
    public static class ExternalItemExtensions
    {
        public static bool IsRevitRoom(this IExternalItem externalItem)
        {
            var re = externalItem as RevitSpatialElement;
            // The as cast yields null for other wrapper types, so those return false instead of
            // throwing.
            return re != null && re.RevitElement is global::Autodesk.Revit.DB.Architecture.Room;
        }

        public static bool IsRevitArea(this IExternalItem externalItem)
        {
            var re = externalItem as RevitSpatialElement;
            return re != null && re.RevitElement is global::Autodesk.Revit.DB.Area;
        }

        public static bool IsRevitSpace(this IExternalItem externalItem)
        {
            var re = externalItem as RevitSpatialElement;
            return re != null && re.RevitElement is global::Autodesk.Revit.DB.Mechanical.Space;
        }

        public static bool IsRevitSystem(this IExternalItem externalItem)
        {
            var re = externalItem as RevitSystem;
            return re != null && re.RevitElement != null;
        }

        public static Type GetUnderlayingRevitType(this IExternalItem externalItem)
        {
            // Uses the Element member of IRevitExternalItem rather than a wrapper-specific
            // property. Items that do not implement that interface throw NotSupportedException.
            var re = externalItem as IRevitExternalItem;
            if (re != null)
            {
                return re.Element.GetType();
            }
            throw new NotSupportedException($"Unable to understand type {externalItem.GetType()}");
        }

        public static bool IsLinkedRoom(this ILinkedItem<IExternalItem, IParametricItem> linkedItem)
        {
            return
                linkedItem.GaltenixItem is global::Domain.Room &&
                linkedItem.ExternalElement.IsRevitRoom();
        }

        public static bool IsLinkedArea(this ILinkedItem<IExternalItem, IParametricItem> linkedItem)
        {
            return linkedItem.GaltenixItem is RoomLevel && linkedItem.ExternalElement.IsRevitArea();
        }

        public static bool IsLinkedSpace(this ILinkedItem<IExternalItem, IParametricItem> linkedItem)
        {
            // The Galtenix side is the same Room type as in IsLinkedRoom. Only the Revit element
            // kind tells a linked space from a linked room.
            return linkedItem.GaltenixItem is global::Domain.Room && linkedItem.ExternalElement.IsRevitSpace();
        }
    }
}
