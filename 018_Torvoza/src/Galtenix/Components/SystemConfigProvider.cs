/*
 * Supplies the attribute configuration for electrical, mechanical and piping systems. Each
 * configuration is fetched from Plugin on first request and cached in a private property for the
 * life of the provider. GetApplicableTo and GetAll fill and read the same three caches, so
 * whichever is called first does the loading. ModelledSystemLoader checks SupportedDisciplines
 * before calling GetApplicableTo, which keeps other disciplines away from the exception.
 */
using Integration.Components.Concepts;
using Integration.Components.Loading;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;
using System;
using System.Collections.Generic;
namespace Galtenix.Components
{
    public class SystemConfigProvider : ISystemConfigProvider
    {
        readonly IRevitCommandData data;

        public SystemConfigProvider(IRevitCommandData data)
        {
            this.data = data;
        }

        /// <summary>
        /// These are the three disciplines GetApplicableTo accepts; it is a fresh iterator on each
        /// read.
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

        public IAttributeConfigurationPersisted GetApplicableTo(Discipline discipline)
        {
            switch (discipline)
            {
                case Discipline.Electrical:
                    // The ?? with assignment loads the configuration once; a null result is not
                    // cached, so it is fetched again on the next request.
                    return Electrical ?? (Electrical = Plugin.GetCurrentElectricalSystemConfiguration(data));
                case Discipline.Mechanical:
                    return Mechanical ?? (Mechanical = Plugin.GetCurrentMechanicalSystemConfiguration(data));
                case Discipline.Piping:
                    return Piping ?? (Piping = Plugin.GetCurrentPipingSystemConfiguration(data));
                default:
                    // Any other discipline, such as a pipe network, throws here.
                    throw new ArgumentOutOfRangeException("discipline", discipline, "This MEP discipline is not supported.");
            }
        }

        /// <summary>
        /// Being an iterator, each configuration is loaded only when the enumeration reaches its
        /// pair; stopping early leaves later disciplines unloaded.
        /// </summary>
        public IEnumerable<KeyValuePair<Discipline, IAttributeConfigurationPersisted>> GetAll()
        {
            yield return new KeyValuePair<Discipline, IAttributeConfigurationPersisted>(Discipline.Electrical, Electrical ?? (Electrical = Plugin.GetCurrentElectricalSystemConfiguration(data)));
            yield return new KeyValuePair<Discipline, IAttributeConfigurationPersisted>(Discipline.Mechanical, Mechanical ?? (Mechanical = Plugin.GetCurrentMechanicalSystemConfiguration(data)));
            yield return new KeyValuePair<Discipline, IAttributeConfigurationPersisted>(Discipline.Piping, Piping ?? (Piping = Plugin.GetCurrentPipingSystemConfiguration(data)));
        }

        IAttributeConfigurationPersisted Mechanical { get; set; }
        IAttributeConfigurationPersisted Piping { get; set; }
        IAttributeConfigurationPersisted Electrical { get; set; }
    }
}
