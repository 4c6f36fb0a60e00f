/*
 * Supplies attribute configurations for the Electrical, Mechanical and Piping disciplines. Each
 * one is fetched from the plugin the first time it is asked for and is cached for the lifetime of
 * this provider. GetApplicableTo and GetAll share the same caches, so whichever runs first fills
 * them for the other.
 */
using System.Collections.Generic;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading;
using Torvoza.Galtenix.Revit.Classes;
using GaltenixPlugin = Torvoza.Galtenix.Revit.GaltenixRevitPlugin;
using IAttributeConfigurationExtended = Integration.Concepts.IAttributeConfigurationExtended;

namespace Galtenix.Components
{
	public class SystemConfigProvider : ISystemConfigProvider
	{
		private readonly IRevitCommandData data;
		/// <summary>
		/// Stays null until first requested. A null returned by the plugin is not remembered, so it
		/// is fetched again on the next request.
		/// </summary>
		private IAttributeConfigurationExtended Mechanical { get; set; }
		private IAttributeConfigurationExtended Piping { get; set; }
		private IAttributeConfigurationExtended Electrical { get; set; }

		public SystemConfigProvider( IRevitCommandData data )
		{
			this.data = data;
		}

		/// <summary>
		/// Each enumeration starts a new iterator. ModelledSystemLoader checks this list before
		/// calling GetApplicableTo.
		/// </summary>
		public IEnumerable<Discipline> SupportedDisciplines
		{
			get
			{
				yield return Discipline.Electrical;
				yield return Discipline.Mechanical;
				yield return Discipline.Piping;
			}
		}

		/// <summary>
		/// Any other discipline throws ArgumentOutOfRangeException instead of returning null.
		/// </summary>
		public IAttributeConfigurationExtended GetApplicableTo( Discipline discipline )
		{
			switch( discipline )
			{
				case Discipline.Electrical:
					return Electrical ?? ( Electrical = GaltenixPlugin.Plugin.GetCurrentElectricalSystemConfiguration(data) );
				case Discipline.Mechanical:
					return Mechanical ?? ( Mechanical = GaltenixPlugin.Plugin.GetCurrentMechanicalSystemConfiguration(data) );
				case Discipline.Piping:
					return Piping ?? ( Piping = GaltenixPlugin.Plugin.GetCurrentPipingSystemConfiguration(data) );
				default:
					throw new System.ArgumentOutOfRangeException( "discipline", discipline, "This MEP discipline is not supported." );
			}
		}

		/// <summary>
		/// The method is lazy, so a configuration is fetched only when enumeration reaches its
		/// pair. Taking only the first pair loads just Electrical.
		/// </summary>
		public IEnumerable<KeyValuePair<Discipline, IAttributeConfigurationExtended>> GetAll()
		{
			yield return new KeyValuePair<Discipline, IAttributeConfigurationExtended>( Discipline.Electrical, Electrical ?? ( Electrical = GaltenixPlugin.Plugin.GetCurrentElectricalSystemConfiguration(data) ) );
			yield return new KeyValuePair<Discipline, IAttributeConfigurationExtended>( Discipline.Mechanical, Mechanical ?? ( Mechanical = GaltenixPlugin.Plugin.GetCurrentMechanicalSystemConfiguration(data) ) );
			yield return new KeyValuePair<Discipline, IAttributeConfigurationExtended>( Discipline.Piping, Piping ?? ( Piping = GaltenixPlugin.Plugin.GetCurrentPipingSystemConfiguration(data) ) );
		}
	}
}
