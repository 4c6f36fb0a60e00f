using System;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Domain;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.Extensions
{
    /// <summary>
    /// Provides useful IExternalItem extension methods
    /// </summary>
    public static class ExternalItemExtensions
    {
	    /// <summary>
	    /// Determines whether [is revit room] [the specified external item].
	    /// </summary>
	    /// <param name="externalItem">The external item.</param>
	    /// <returns><c>true</c> if [is revit room] [the specified external item]; otherwise, <c>false</c>.</returns>
	    public static bool IsRevitRoom(this IExternalItem externalItem)
		{
			// Anything that is not a RevitSpatialElement, null included, counts as not a room.
			var spatialElement = externalItem as RevitSpatialElement;
			if (spatialElement != null)
			{
				return spatialElement.RevitElement is Autodesk.Revit.DB.Architecture.Room;
			}
			return false;
		}

	    /// <summary>
	    /// Determines whether [is revit area] [the specified external item].
	    /// </summary>
	    /// <param name="externalItem">The external item.</param>
	    /// <returns><c>true</c> if [is revit area] [the specified external item]; otherwise, <c>false</c>.</returns>
	    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Part of API")]
		public static bool IsRevitArea(this IExternalItem externalItem)
		{
			var spatialElement = externalItem as RevitSpatialElement;
		    return spatialElement != null && spatialElement.RevitElement is Area;
		}

	    /// <summary>
	    /// Determines whether [is revit space] [the specified external item].
	    /// </summary>
	    /// <param name="externalItem">The external item.</param>
	    /// <returns><c>true</c> if [is revit space] [the specified external item]; otherwise, <c>false</c>.</returns>
	    public static bool IsRevitSpace(this IExternalItem externalItem)
		{
			var spatialElement = externalItem as RevitSpatialElement;
		    return spatialElement != null && spatialElement.RevitElement is Autodesk.Revit.DB.Mechanical.Space;
		}

	    /// <summary>
	    /// Determines whether [is revit system] [the specified external item].
	    /// </summary>
	    /// <param name="externalItem">The external item.</param>
	    /// <returns><c>true</c> if [is revit system] [the specified external item]; otherwise, <c>false</c>.</returns>
	    public static bool IsRevitSystem(this IExternalItem externalItem)
		{
			// A RevitSystem whose RevitElement is null is not treated as a system.
			var system = externalItem as RevitSystem;
		    return system != null && system.RevitElement != null;
		}

	    /// <summary>
	    /// Gets the type of the underlaying revit.
	    /// </summary>
	    /// <param name="externalItem">The external item.</param>
	    /// <returns>Type.</returns>
	    /// <exception cref="NotSupportedException">Unable to understand type {0}</exception>
	    public static Type GetUnderlayingRevitType(this IExternalItem externalItem)
		{
			// Only IRevitExternalItem has an element to inspect; any other item throws, and a null
			// item throws a NullReferenceException when the message is built.
			switch (externalItem)
			{
				case IRevitExternalItem item:
					return item.Element.GetType();
				default:
					throw new NotSupportedException($"Unable to understand type {externalItem.GetType()}");
			}
		}

	    public static bool IsLinkedRoom(
		    this ILinkedItem<IExternalItem, IParametricItem> linkedItem)
	    {
		    // Both sides must match: a database Room linked to a Revit room.
		    return linkedItem.GaltenixItem is Domain.Room &&
		           linkedItem.ExternalElement.IsRevitRoom();
	    }

	    public static bool IsLinkedArea(
		    this ILinkedItem<IExternalItem, IParametricItem> linkedItem)
	    {
		    // Areas link to a RoomLevel, not to a Room.
		    return linkedItem.GaltenixItem is RoomLevel &&
		           linkedItem.ExternalElement.IsRevitArea();
	    }

	    public static bool IsLinkedSpace(
		    this ILinkedItem<IExternalItem, IParametricItem> linkedItem)
	    {
		    // Spaces link to a database Room, the same as rooms, and differ only in the Revit
		    // element type.
		    return linkedItem.GaltenixItem is Domain.Room &&
		           linkedItem.ExternalElement.IsRevitSpace();
	    }
    }
}
