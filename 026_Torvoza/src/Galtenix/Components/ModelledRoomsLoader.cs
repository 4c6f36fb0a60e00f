/*
 * Works out, for each instance id, which room contains that instance. LoadByInstExtIds resolves
 * the distinct non-empty ids to document elements. It then pairs every input id with its element
 * by UniqueId and asks the rooms provider for the room around each element. A room that is found
 * is wrapped in a container whose key comes from the room configuration. An id with no element, or
 * an element outside any room, is paired with Nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using static Torvoza.Galtenix.Revit.GaltenixRevitPlugin;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Galtenix.Components
{
	public class ModelledRoomsLoader : IModelledRoomsLoader<IModelledRoomContainer>
	{
		private readonly IRevitCommandData data;
		private readonly Integration.Concepts.IAttributeConfigurationExtended roomConfig;
		private readonly IRoomsProvider roomsProvider;

		public ModelledRoomsLoader( IRevitCommandData data, Integration.Concepts.IAttributeConfigurationExtended roomConfig, IRoomsProvider roomsProvider )
		{
			this.data = data;
			this.roomConfig = roomConfig;
			this.roomsProvider = roomsProvider;
		}

		/// <summary>
		/// Elements are looked up immediately, but the room lookups run only when the returned
		/// sequence is enumerated. The result has one tuple per input id.
		/// </summary>
		public IEnumerable<Tuple<string, Maybe<IModelledRoomContainer>>> LoadByInstExtIds( IEnumerable<string> instanceIds )
		{
			instanceIds = instanceIds.EnumeratedAndVerified( "instanceIds" );

			// query the environment for all application instances by id that we need
			List<Element> instances = instanceIds
				.Where( x => !String.IsNullOrEmpty( x ) )
				.Distinct()
				.Select( x => data.Document.GetElement( x ) )
				.IgnoreNulls()
				.ToList();

			// GroupJoin keeps the input order and every input id, duplicates and empty ones
			// included. An id that produced no element gets Maybe.Nothing through DefaultIfEmpty.
			var matched = instanceIds.GroupJoin( instances, id => id, instance => instance.UniqueId, ( id, matchedInstances ) => new { Id = id, InstanceMaybe = matchedInstances.Select( x => Maybe.AThing( x ) ).DefaultIfEmpty( Maybe<Element>.Nothing ).First() } );

			// get rooms through intersect
			return matched
				.Select( x => new { InstanceId = x.Id, InRoomMaybe = x.InstanceMaybe.TakeMaybe( GetContainingRoom ) } )
				.Select( x => Tuple.Create( x.InstanceId, x.InRoomMaybe ) );
		}

				/// <summary>
				/// InstanceExtId records which instance the room was found for, so the same room
				/// can appear in several containers.
				/// </summary>
				private IModelledRoomContainer Container( RevitSpatialElement space, Element instance ) 
					=> new ModelledRoomContainer
					   {
						   Native = space,
						   ExtID = space.UniqueId,
						   Key = GetKeyValue( space ),
						   Description = space.Label,
						   InstanceExtId = instance.UniqueId
					   };

				private ModelledRoomKey GetKeyValue( RevitSpatialElement room )
				{
					// Both definitions must be configured, or the key wraps null and the room
					// still loads without a key. Only the external definition is read below.
					if( ( roomConfig.KeyAttributeDefinition == null ) || ( roomConfig.ExternalAttributeKeyDefinition == null ) )
					{
						return new ModelledRoomKey( null );
					}

					Integration.Concepts.IExternalAttributeDefinition definition = roomConfig.ExternalAttributeKeyDefinition;
					var value = room.GetElementValue( definition ).Value;
					var key = new ModelledRoomKey( value );
					return key;
				}

				private Maybe<IModelledRoomContainer> GetContainingRoom( Element instance )
				{
					// The provider's Room is wrapped as a RevitSpatialElement before it becomes a
					// container, so the key and label are read through that wrapper.
					Maybe<RevitSpatialElement> roomMaybe = roomsProvider

						.DetermineRoomContaining( instance )

						.Take( ( Room room ) => new RevitSpatialElement( room ) );

					return roomMaybe.Take( ( RevitSpatialElement room ) => Container( room, instance ) );
				}
			}
}
