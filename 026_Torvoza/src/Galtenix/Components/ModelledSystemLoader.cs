/*
 * Loads MEP systems and wraps each one in a container that carries a discipline-specific key;
 * Communication systems are filtered out throughout. GetSelectedSystems reads the UI selection: a
 * selected system wins, and otherwise it uses systems whose base equipment is a selected family
 * instance. The loader remembers the last accepted system and base equipment, so a later call with
 * nothing relevant selected falls back to them. GetByUniqueIds resolves ids directly. Keys come
 * from the per-discipline configuration supplied by ISystemConfigProvider.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading;
using Integration.Components.Loading.Modelled;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Components.SystemGraph;
using static Torvoza.Galtenix.Revit.GaltenixRevitPlugin;

namespace Galtenix.Components
{
	public class ModelledSystemLoader : IModelledSystemsLoader<IModelledSystemContainer>
	{
		private readonly UIDocument activeDocument;
		private readonly ISystemConfigProvider configProvider;
		/// <summary>
		/// Fallback for GetSelected when the selection holds no system. While it is invalid,
		/// GetElement returns null and nothing is reused.
		/// </summary>
		private ElementId currentSystemId = ElementId.InvalidElementId;
		/// <summary>
		/// Fallback host for GetRelatedToBaseEquipment when no family instance is selected.
		/// </summary>
		private ElementId currentBaseEquipmentId = ElementId.InvalidElementId;

		public ModelledSystemLoader( UIDocument activeDocument, ISystemConfigProvider configProvider )
		{
			this.activeDocument = activeDocument;
			this.configProvider = configProvider;
		}

		public IEnumerable<IModelledSystemContainer> GetSelectedSystems()
		{
			IEnumerable<RevitSystem> systems = GetSelected();

			return systems.Select( system => WrappedInContainer( system ) );
		}

		public IEnumerable<IModelledSystemContainer> GetByUniqueIds( IEnumerable<Integration.Components.ModelledSystemExtId> systemIds )
		{
			// OfType drops ids that resolve to nothing or to a non-system element, so the output
			// can be shorter than the input and does not line up with it.
			IEnumerable<RevitSystem> systems = systemIds
				.Select( id => activeDocument.Document.GetElement( id ) )
				.OfType<MEPSystem>()
				.Where( x => MEPDisciplines.GetSystemType( x ) != Discipline.Communication )
				.Select( x => new RevitSystem( x ) );

			return systems.Select( system => WrappedInContainer( system ) );
		}

		private ModelledSystemContainer WrappedInContainer( RevitSystem system )
		{
			if( system == null )
			{
				return null;
			}

			var container = new ModelledSystemContainer
			                {
				                Native = system,
				                ExtID = system.UniqueId,
				                Key = GetKeyValue( system ),
				                Discipline = system.Discipline,
				                Description = system.Label
			                };

			return container;
		}

		/// <summary>
		/// Gets the system associated directly or indirectly with at least one of the elements selected.
		/// </summary>
		/// <returns>The selected systems, <see cref="RevitSystem"/>.</returns>
		private IEnumerable<RevitSystem> GetSelected()
		{
			var selection = activeDocument.Selection.GetElementIds();

			var systemsFilter = new ElementClassFilter( typeof( MEPSystem ) );

			List<ElementId> selectedSystems = selection.Where( id => systemsFilter.PassesFilter( activeDocument.Document, id ) ).ToList();
			// Only the first selected system is considered. FirstOrDefault yields null on an empty
			// list, which switches to the remembered id.
			var system = activeDocument.Document.GetElement( selectedSystems.FirstOrDefault() ?? currentSystemId ) as MEPSystem;
			// A Communication system, or a remembered system that no longer exists, falls through
			// to the base-equipment search.
			if( system != null && MEPDisciplines.GetSystemType( system ) != Discipline.Communication )
			{
				currentSystemId = system.Id;
				return Enumerable.Repeat( new RevitSystem( system ), 1 );
			}

			return GetRelatedToBaseEquipment();
		}

		/// <summary>
		/// This method is an iterator, so the selection is read and currentBaseEquipmentId is
		/// updated only while the caller enumerates.
		/// </summary>
		private IEnumerable<RevitSystem> GetRelatedToBaseEquipment()
		{
			var selection = activeDocument.Selection.GetElementIds();
			var familyInstancesFilter = new ElementClassFilter( typeof( FamilyInstance ) );
			List<ElementId> components = selection.Where( id => familyInstancesFilter.PassesFilter( activeDocument.Document, id ) ).ToList();

			// If no family instance is selected, the remembered host is tried instead. With an
			// invalid id, GetElement returns null, OfType removes it and nothing is yielded.
			var potentialHosts = components
				.DefaultIfEmpty( currentBaseEquipmentId )
				.Select( id => activeDocument.Document.GetElement( id ) )
				.OfType<FamilyInstance>()
				.ToList();

			foreach( FamilyInstance hostInstance in potentialHosts )
			{
				var connectors = hostInstance.Connectors()
					.ToList(); // force enumeration before going deeper

				foreach( Connector connector in connectors )
				{
					// AllRefs gives the connectors joined to this one, so a system owning several
					// of them is yielded once per matching reference.
					foreach( Connector conn in connector.AllRefs )
					{
						var system = conn.Owner as MEPSystem;
						// A system qualifies only if it is non-empty, non-Communication and has
						// this instance as its base equipment, compared by integer id.
						if( ( system != null ) && ( MEPDisciplines.GetSystemType( system ) != Discipline.Communication ) && ( system.IsEmpty == false )
						    && ( system.BaseEquipment != null ) && ( system.BaseEquipment.Id.IntegerValue == hostInstance.Id.IntegerValue ) )
						{
							// Set on every match, so after enumeration it holds the last host that
							// yielded a system.
							currentBaseEquipmentId = hostInstance.Id;
							yield return new RevitSystem( system );
						}
					}
				}
			}
		}

		/// <summary>
		/// Unsupported disciplines and missing definitions give ModelledSystemKey.Empty. Otherwise
		/// the value is read through the external definition. For example, a Mechanical system with
		/// both definitions set gets a key made of that value and Mechanical.
		/// </summary>
		private ModelledSystemKey GetKeyValue( RevitSystem system )
		{
			if( !configProvider.SupportedDisciplines.Contains( system.Discipline ) )
			{
				return ModelledSystemKey.Empty;
			}

			Integration.Concepts.IAttributeConfigurationExtended configType = configProvider.GetApplicableTo( system.Discipline );
			if( ( configType.KeyAttributeDefinition == null ) || ( configType.ExternalAttributeKeyDefinition == null ) )
			{
				return ModelledSystemKey.Empty;
			}

			Integration.Concepts.IExternalAttributeDefinition definition = configType.ExternalAttributeKeyDefinition;
			var value = system.GetElementValue( definition ).Value;
			var key = new ModelledSystemKey( value, system.Discipline );
			return key;
		}
	}

	public class ModelledSystemContainer : IModelledSystemContainer
	{
		public RevitSystem Native { get; set; }
		public ModelledSystemExtId ExtID { get; set; }
		public ModelledSystemKey Key { get; set; }
		public Discipline Discipline { get; set; }
		public string Description { get; set; }
	}
}
