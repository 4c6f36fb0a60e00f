/*
 * Presents one result of matching planned data against an external source as a grid row, holding
 * the planned and external room and article, the occurrences, both counts, the status and an icon.
 * The module type picks which side becomes the row's item and which attribute configuration
 * applies. GetValue then resolves a column from the planned item first, and otherwise maps the
 * column through the configuration onto the external item.
 */
using System;
using System.Linq;
using System.Windows.Media;
using Desktop.Common.DynGui;
using Desktop.Common.Perspective;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using Integration.Concepts.Model;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.Occurrences.ExternalComparison.Rows.RowImplementations
{
    public class OccurrenceMatchResultRowViewModel : BaseRowViewModel
    {
        public OccurrenceMatchResultRowViewModel(
            IOccurrenceMatchResult matchResult,
            IAttributeConfiguration roomConfiguration,
			IAttributeConfiguration articleConfiguration,
			int statusCode,
			string statusMessage, 
			ImageSource icon,
			ModuleType perspectiveType) : base()
        {
            MatchResult = matchResult;
            PlannedRoom = matchResult.PlannedRoom;
            PlannedArticle = matchResult.PlannedArticle;
            Occurrences = matchResult.Occurrences;       
            ExternalRoom = matchResult.ExternalRoom;
            ExternalArticle = matchResult.ExternalArticle;
            ExternalInstances = matchResult.ExternalInstances;
            CountInDb = matchResult.CountInGaltenix;
            CountInModel = matchResult.CountInExternalSource;
            StatusCode = statusCode;
            StatusMessage=statusMessage;
            Icon=icon;

	        // The row shows the opposite entity of the perspective: in the Articles module each
	        // row is a room, and in the Rooms module each row is an article.
	        switch (perspectiveType)
	        {
		        case ModuleType.Articles:
			        GaltenixItem = PlannedRoom;
			        ExternalItem = ExternalRoom;
			        Configuration = roomConfiguration;
			        break;
		        case ModuleType.Rooms:
			        GaltenixItem = PlannedArticle;
			        ExternalItem = ExternalArticle;
			        Configuration = articleConfiguration;
			        break;
		        default:
			        // Any module type other than Articles or Rooms fails construction.
			        throw new ArgumentOutOfRangeException(nameof(perspectiveType), perspectiveType, null);
	        }
        }

        public override object GetValue(AttributeDefinition definition)
        {
            // The planned item wins whenever it exists, so external values only appear for rows
            // that exist solely in the external source.
            if (GaltenixItem != null)
            {
                return GaltenixItem.GetValue(definition);
            }

            if (ExternalItem != null)
            {
                // The configuration element whose planned definition equals the requested column
                // supplies the matching external definition; with no configuration or no match the
                // cell is empty.
                var currentConfiguration = Configuration?.Elements.FirstOrDefault(e => e.GaltenixAttributeDefinition.Equals(definition));

                if (currentConfiguration == null)
                {
                    return string.Empty;
                }
                
                var external = ExternalItem.GetElementValue(currentConfiguration.ExternalAttributeDefinition).Value;

                // A DBNull from the external source falls through to an empty string.
                if (!(external is DBNull))
                {
                    return external;
                }
            }

            return string.Empty;

        }
       
    }
}
