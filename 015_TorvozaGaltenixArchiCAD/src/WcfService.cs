/*
 * Serves selection requests arriving over WCF, held as a single service instance created lazily
 * through GetInstance. Each select call validates the current room or article configuration and
 * loads the database item inside DotNetDispatcher.ExecuteSafely, whose boolean and error message
 * are returned. The zone and object search that follows is handed to
 * context.ExecuteOnNextContextEntry instead of being run directly. Validation failures surface as
 * GaltenixException, and the callers rely on the validation helpers before they dereference
 * configuration key definitions.
 */
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Domain;
using Domain.Services;
using System;
using System.Linq;
using System.ServiceModel;
using Frontend.Infrastructure;
using Desktop.Common.Wcf;
using Torvoza.Galtenix.ArchiCAD.Classes;
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Desktop.Rooms;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Classes;
using Action = System.Action;
using Article = Domain.Article;
using Room = Domain.Room;
using Desktop.Articles;
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD
{
	//Namespace mismatch. Is Needed to ensure WCF protocol
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
	public class WcfService : IDbToModelWcfProxy
	{
		/// <summary>
		/// Set by the first GetInstance call; every later call returns it and ignores its own
		/// arguments.
		/// </summary>
		private static WcfService serviceInstance;

		private readonly IRoomConfigProvider roomConfigProvider;
		private readonly IArticleConfigProvider articleConfigProvider;
		private readonly ICanSelectZones selectZonesMethod;
		private readonly ICanGetObjectsInRoom getObjectsInRoomMethod;
		private readonly ICanSelectObjectsInModel selectObjectsMethod;
		private readonly IArchiCADContextProxy context;
		private readonly IModelMethodsProvider<AcZoneItem> zonesProvider;
		private readonly ICanReadElementParameterValues zoneParametersReader;

		/// <summary>
		/// Private, so instances come only from GetInstance. Its parameter order differs from
		/// GetInstance, where selectZonesMethod comes last rather than fourth; keep both lists in
		/// step when adding dependencies.
		/// </summary>
		private WcfService(IArchiCADContextProxy context, IRoomConfigProvider roomConfigProvider, IArticleConfigProvider articleConfigProvider, ICanSelectZones selectZonesMethod, ICanGetObjectsInRoom getObjectsInRoomMethod, ICanSelectObjectsInModel selectObjectsMethod, IModelMethodsProvider<AcZoneItem> zonesProvider, ICanReadElementParameterValues zoneParametersReader)
		{
			this.roomConfigProvider = roomConfigProvider;
			this.articleConfigProvider = articleConfigProvider;
			this.selectZonesMethod = selectZonesMethod;
			this.getObjectsInRoomMethod = getObjectsInRoomMethod;
			this.selectObjectsMethod = selectObjectsMethod;
			this.zonesProvider = zonesProvider;
			this.zoneParametersReader = zoneParametersReader;

			this.context = context;
		}

		/// <summary>
		/// The ?? assignment builds the service only when none exists yet, so the dependencies
		/// passed on the first call are kept for the process.
		/// </summary>
		public static WcfService GetInstance(IArchiCADContextProxy context, IRoomConfigProvider roomConfigProvider, IArticleConfigProvider articleConfigProvider, ICanGetObjectsInRoom getObjectsInRoomMethod, ICanSelectObjectsInModel selectObjectsMethod, IModelMethodsProvider<AcZoneItem> zonesProvider, ICanReadElementParameterValues parametersReader, ICanSelectZones selectZonesMethod)
		{
			return serviceInstance ?? (serviceInstance = new WcfService(context, roomConfigProvider, articleConfigProvider, selectZonesMethod, getObjectsInRoomMethod, selectObjectsMethod, zonesProvider, parametersReader));
		}

		/// <summary>
		/// Validates the room configuration and loads the room, throwing GaltenixException if
		/// either fails. It then captures the zone key parameter id and the room's key value for
		/// the deferred zone search. errMsg and the result come from ExecuteSafely around this
		/// validation and hand-off.
		/// </summary>
		public bool SelectRoomById(int roomId, out string errMsg)
		{
			bool wasSuccess = DotNetDispatcher.ExecuteSafely(() =>
			{
				var config = GetAndValidateRoomConfiguration();
				var room = GetAndValidatePlannedRoom(roomId, config);

				string zoneKeyParameter = config.KeyAttributeDefinition.ExternalAttributeDefinition.StringId; //validated above
				// The key attribute is cast to Attribute<DbAttributeDefinition> to read StrValue;
				// a null or blank value makes the zone search below iterate nothing and just clear
				// the selection.
				string roomKeyParameterValue = ((Attribute<DbAttributeDefinition>)room.GetAttribute(config.GaltenixAttributeKeyDefinition)).StrValue;//validated above

				Action actionOnSelect = () =>
				{
					// Scans every zone in the project, reading its key parameter and selecting the
					// first one whose defined value equals the room's key. For example, a room key
					// "A1" selects the first zone whose parameter reads "A1".
					foreach (var zone in string.IsNullOrWhiteSpace(roomKeyParameterValue) ? Enumerable.Empty<AcZoneItem>() : this.zonesProvider.GetModelItems(GetZoneOption.AllInProject, config.KeyAttributeDefinition.ExternalAttributeDefinition)) //don't attempt linking if key value is missing - ensures no random zone gets selected
					{
						var parameterOnZone = zoneParametersReader.GetParameterValues(zone.Id, new[] { zoneKeyParameter }).FirstOrDefault();
						if (parameterOnZone.IsDefined && roomKeyParameterValue == parameterOnZone.Value)
						{
							selectZonesMethod.SelectZone(zone);
							// Returning here skips ClearSelection, which runs only when no zone
							// matched.
							return;
						}
					}
					selectZonesMethod.ClearSelection();
				};
				context.ExecuteOnNextContextEntry(actionOnSelect);
			}, out errMsg);
			return wasSuccess;
		}

		/// <summary>
		/// Does the same room validation as SelectRoomById, plus the article configuration and
		/// article, before any model access. Within the matching zone, it selects the objects whose
		/// key parameter equals the article's key value.
		/// </summary>
		public bool SelectOccurrenceByRoomAndArticle(int roomId, int articleId, out string errMsg)
		{
			bool wasSuccess = DotNetDispatcher.ExecuteSafely(() =>
			{
				//validation of the room ID
				var roomConfig = GetAndValidateRoomConfiguration();
				var room = GetAndValidatePlannedRoom(roomId, roomConfig);
				var zoneKeyParameter = roomConfig.KeyAttributeDefinition.ExternalAttributeDefinition.StringId; //validated above
				var roomKeyParameterValue = ((Attribute<DbAttributeDefinition>)room.GetAttribute(roomConfig.GaltenixAttributeKeyDefinition)).StrValue;//validated above

				//validation of the article ID
				var configuration = GetAndValidateArticleConfiguration();
				// Throws GaltenixException if the article id is not found, so the deferred action
				// is never queued.
				var article = GetAndValidatePlannedArticle(articleId, configuration);
				var articleParameter = configuration.KeyAttributeDefinition.ExternalAttributeDefinition.StringId; //validated above
				// A blank article key matches only objects whose KeyParamValue is also blank or
				// null, because the comparison below is plain string equality.
				var articleParameterValue = ((Attribute<DbAttributeDefinition>)article.GetAttribute(configuration.GaltenixAttributeKeyDefinition)).StrValue;//validated above

				Action actionOnSelect = () =>
				{
					foreach (var zone in string.IsNullOrWhiteSpace(roomKeyParameterValue) ? Enumerable.Empty<AcZoneItem>() : this.zonesProvider.GetModelItems(GetZoneOption.AllInProject, roomConfig.KeyAttributeDefinition.ExternalAttributeDefinition)) //don't attempt linking if key value is missing - ensures no random zone gets selected
					{
						var parameterOnZone = zoneParametersReader.GetParameterValues(zone.Id, new[] { zoneKeyParameter }).FirstOrDefault();
						if (parameterOnZone.IsDefined && roomKeyParameterValue == parameterOnZone.Value)
						{
							// Only objects in the matched zone are considered. If none carry the
							// article key, the method returns without selecting or clearing
							// anything.
							var instances = getObjectsInRoomMethod.GetObjectsInRoom(zone, articleParameter).Where(instance => instance.KeyParamValue == articleParameterValue).ToList();
							if (instances.Any())
							{
								// The object guids are passed together with the zone id they were
								// found in.
								selectObjectsMethod.SelectObjectsInModel(instances.Select(x => x.Guid), zone.Id);
							}
							return;
						}
					}
					
					//select no zones, if the room could not be found on any of the zones
					selectZonesMethod.ClearSelection();
				};
				context.ExecuteOnNextContextEntry(actionOnSelect);
			}, out errMsg);
			return wasSuccess;
		}
		/// <summary>
		/// Selection by IFC guid always throws NotSupportedException in this service.
		/// </summary>
		public bool SelectOccurrenceByIfcGuid(int? roomId, int articleId, IEnumerable<string> ifcGuids, out string errMsg)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Reads the current room configuration and throws GaltenixException naming it if IsValid
		/// is false. SelectRoomById and SelectOccurrenceByRoomAndArticle read
		/// KeyAttributeDefinition and GaltenixAttributeKeyDefinition only after this call.
		/// </summary>
		private IAttributeConfigurationExtended GetAndValidateRoomConfiguration()
		{
			var roomConfiguration = roomConfigProvider.GetCurrentConfig();
			
			if (!roomConfiguration.IsValid)
			{
				throw new GaltenixException($"The Room <-> Zone configuration (\"{roomConfiguration.Name}\") is not valid. Please set another one to be able to find a linked zone in the model.");
			}
			
			return roomConfiguration;
		}

		/// <summary>
		/// Same check as GetAndValidateRoomConfiguration, applied to the article configuration
		/// provider.
		/// </summary>
		private IAttributeConfigurationExtended GetAndValidateArticleConfiguration()
		{
			var configuration = articleConfigProvider.GetCurrentConfig();

			if (!configuration.IsValid)
			{
				throw new GaltenixException($"The Object <-> Item configuration (\"{configuration.Name}\") is not valid. Please set another one to be able to find a linked zone in the model.");
			}

			return configuration;
		}

		private Room GetAndValidatePlannedRoom(int roomId, IAttributeConfigurationExtended config)
		{
			// Requests the room together with the configuration's database attributes, which the
			// callers then read by GetAttribute; a null result throws.
			var room = ProjectBase.CurrentInstance.RoomBuilder.GetItem(roomId, config.AllGaltenixDbAttributes);
			if (room == null)
			{
				throw new GaltenixException("The specified room was not found in the database.\n\nPlease make sure that you are connected to the same project in ArchiCAD and in galteNix. It could also happen that the room has just been deleted by somebody else.");
			}
			return room;
		}

		private Article GetAndValidatePlannedArticle(int articleId, IAttributeConfigurationExtended config)
		{
			// Builds a new SqlExecuter and builder factory on every call, then loads the article
			// with the configuration's database attributes; a null result throws.
			var sqlExecuter = new SqlExecuter();
			var dbItemBuilderFactory = new DbItemBuilderFactory(sqlExecuter, ProjectBase.CurrentInstance, DbItemMapperFactory.Instance);
			var article = dbItemBuilderFactory.Get<Article>().GetItem(articleId, config.AllGaltenixDbAttributes);
			if (article == null)
			{
				throw new GaltenixException("The specified Item was not found in the database.\n\nPlease make sure that you are connected to the same project in ArchiCAD and in galteNix. It could also happen that the Item has just been deleted by somebody else.");
			}
			return article;
		}
	}
}
