using System;
using System.Collections.Generic;
using System.Windows.Media;
using Desktop.Common.Perspective;
using Domain;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;

namespace Desktop.Common.Occurrences.ExternalComparison.Rows.RowImplementations
{
    //this class may not have any matched external items. This class describes rows from GaltenixContext
    public class GaltenixOccurrencesOnlyRowViewModel : BaseRowViewModel
    {
        /// <summary>
        /// The match result here is built locally and always has the type GaltenixOnly, whatever
        /// status code is passed in.
        /// </summary>
        public GaltenixOccurrencesOnlyRowViewModel(Occurrence occurrence, int statusCode, string statusMessage, ImageSource icon, ModuleType perspectiveType)
        {
            //in this perspective we are only comparing data from GaltenixContext, extelnal items are not needed
            CountInDb = occurrence.Quantity;
            PlannedArticle = occurrence.Article;
            PlannedRoom = occurrence.Room;
            Occurrences = new List<Occurrence> { occurrence };

            StatusCode = statusCode;
            StatusMessage = statusMessage;
            Icon = icon;

            // Built so the row still exposes a MatchResult, like rows that came from the matcher
            // do.
            MatchResult = new OccurrenceMatchResult
                          {
                              PlannedArticle = occurrence.Article,
                              PlannedRoom = occurrence.Room,
                              Occurrences = new List<Occurrence> { occurrence },
                              OccurrenceMatchResultType = OccurrenceMatchResultType.OnlyGaltenixOccurrences
                          };

            // In the Articles perspective the item column shows the room, in the Rooms perspective
            // it shows the article. Any other module type throws.
            switch (perspectiveType)
            {
                case ModuleType.Articles:
                {
                    GaltenixItem = PlannedRoom;
                    // No external item is assigned in this class, so this copies whatever
                    // ExternalRoom holds.
                    ExternalItem = ExternalRoom;
                    break;
                }
                case ModuleType.Rooms:
                {
                    GaltenixItem = PlannedArticle;
                    ExternalItem = ExternalArticle;
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException("perspectiveType", perspectiveType, null);
            }
        }

        /// <summary>
        /// Reads attribute values from the database item. It gives null when there is no item.
        /// </summary>
        public override object GetValue(AttributeDefinition definition)
        {
            return GaltenixItem == null ? null : GaltenixItem.GetValue(definition);
        }
    }
}
