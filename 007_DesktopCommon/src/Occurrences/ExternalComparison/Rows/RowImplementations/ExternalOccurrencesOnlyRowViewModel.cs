using System;
using System.Linq;
using System.Windows.Media;
using Desktop.Common.Perspective;
using Domain;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using Integration.Concepts.Model;

namespace Desktop.Common.Occurrences.ExternalComparison.Rows.RowImplementations
{
    //this class is for rows which may have occurrences matched in an external source, but does not have an Item in GaltenixContext.
    public class ExternalOccurrencesOnlyRowViewModel : BaseRowViewModel
    {
        /// <summary>
        /// CountInDb is fixed at 0 and the status is supplied by the caller. The factory always
        /// passes the (ModelOnly, false) status.
        /// </summary>
        public ExternalOccurrencesOnlyRowViewModel(IInstanceGroupedForType instanceGroup,
                                                   IAttributeConfiguration roomConfiguration,
                                                   IAttributeConfiguration articleConfiguration,
                                                   int statusCode,
                                                   string statusMessage,
                                                   ImageSource icon,
                                                   ModuleType perspectiveType)
        {
            ExternalRoom = instanceGroup.ContainedIn;
            ExternalArticle = instanceGroup.Article;
            ExternalInstances = instanceGroup.Instances;

            // This enumerates Instances once more than the assignment above it does.
            CountInModel = instanceGroup.Instances.Count();
            CountInDb = 0;

            StatusCode = statusCode;
            StatusMessage = statusMessage;
            Icon = icon;

            MatchResult = new OccurrenceMatchResult
                          {
                              ExternalArticle = instanceGroup.Article,
                              ExternalRoom = instanceGroup.ContainedIn,
                              ExternalInstances = instanceGroup.Instances,
                              OccurrenceMatchResultType = OccurrenceMatchResultType.OnlyModelInstances
                          };

            // The configuration is chosen to go with the row's item: room attributes in the
            // Articles perspective, article attributes in Rooms. Any other module type throws.
            switch (perspectiveType)
            {
                case ModuleType.Articles:
                {
                    // No planned room or article is assigned in this class, so GaltenixItem is
                    // whatever those properties hold.
                    GaltenixItem = PlannedRoom;
                    ExternalItem = ExternalRoom;
                    Configuration = roomConfiguration;
                    break;
                }
                case ModuleType.Rooms:
                {
                    GaltenixItem = PlannedArticle;
                    ExternalItem = ExternalArticle;
                    Configuration = articleConfiguration;
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException("perspectiveType", perspectiveType, null);
            }
        }

        /// <summary>
        /// Maps a database attribute definition to its external counterpart through the
        /// configuration, then reads that value from ExternalItem.
        /// </summary>
        public override object GetValue(AttributeDefinition definition)
        {
            // With a null Configuration, no matching element or no external item (instances outside
            // any room in the Articles perspective), the result is an empty string, not null.
            var configuration = Configuration?.Elements.FirstOrDefault(e => e.GaltenixAttributeDefinition.Equals(definition));

            if (configuration != null && ExternalItem != null)
            {
                return ExternalItem.GetElementValue(configuration.ExternalAttributeDefinition).Value;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
