/*
 * Finds the database Occurrence records for a Revit instance. A hard link stored for the element
 * takes priority. Otherwise the code queries occurrences that match the article of the instance's
 * type and the database room linked to the Revit room around the instance. Null means no lookup
 * was possible.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.Syntax;
using Integration.Revit.ComponentLinking.Services;
using JetBrains.Annotations;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit
{
	public class GetLinkedOccurrenceService
	{
		private readonly RevitElementContainmentProvider containmentProvider;
		[NotNull]
		private readonly System.Lazy<LinkInstancesServiceFacade> occurrenceLinkService;
		[NotNull]
		private readonly IDbItemBuilderFactory builderFactory;

		public GetLinkedOccurrenceService([NotNull] RevitElementContainmentProvider containmentProvider, [NotNull] System.Lazy<LinkInstancesServiceFacade> occurrenceLinkService, [NotNull] IDbItemBuilderFactory builderFactory)
		{
			this.containmentProvider = containmentProvider;
			this.occurrenceLinkService = occurrenceLinkService;
			this.builderFactory = builderFactory;
		}

		/// <summary>
		/// Returns null when there is no article, containing room or linked database room. The
		/// query itself can return an empty or multi-item sequence.
		/// </summary>
		[CanBeNull]
		public IEnumerable<Occurrence> GetLinkedOccurrence( [NotNull] RevitInstance instance, [NotNull] IRevitCommandData data )
		{
			Occurrence occ = GetHardLinkedOccurrence( instance, data );
			if( occ != null )
			{
				return new[] { occ };
			}

			LinkInstancesServiceFacade occurrenceLinkService = this.occurrenceLinkService.Value;
			IRevitElementType elementType = instance.ElementType;
			Article article = occurrenceLinkService.GetArticle( data, elementType );
			if( article == null )
			{
				return null;
			}

			Maybe<Autodesk.Revit.DB.Architecture.Room> roomMaybe = containmentProvider.DetermineRoomContaining( instance.RevitElement );
			if( !roomMaybe.HasValue )
			{
				return null;
			}

			// The linked item must be a domain Room, and any other result counts as no room.
			Room dbRoom = roomMaybe.Value.GetLinkedPrisatraItem( data ) as Room;
			if( dbRoom == null )
			{
				return null;
			}

			// Both the article id and the room id must match. The query also loads the Article and
			// Room of each result.
			DbFilter filter = DbFilter.For<Occurrence>( f => f.Where( o => o.Article ).IsEqualTo( article.Id )
				.And( o => o.Room ).IsEqualTo( dbRoom.Id ) );

			return builderFactory.Get<Occurrence>().Filter( filter ).Including( o => o.Article ).Including( o => o.Room ).Get();
		}

		[CanBeNull]
		private Occurrence GetHardLinkedOccurrence( [NotNull] RevitInstance instance, [NotNull] IRevitCommandData data )
		{
			LinkInstancesServiceFacade occurrenceLinkService = this.occurrenceLinkService.Value;

			return occurrenceLinkService.GetLinkedOccurrence( data, instance.RevitElement );
		}
	}
}
