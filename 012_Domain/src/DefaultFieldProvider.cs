/*
 * Builds the default room list columns. It looks up four Room properties through the mapper
 * factory, asks the given field provider for a report field for each, sets each found field's
 * width and adds it in that order. Properties the provider does not know are left out, so the
 * result may hold fewer than four fields.
 */
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
    public class DefaultFieldProvider
    {
        private readonly IItemPropertyMapperFactory mapperFactory;

        public DefaultFieldProvider(IItemPropertyMapperFactory mapperFactory)
        {
            this.mapperFactory = mapperFactory;
        }

        public IEnumerable<IReportField> GetDefaultRoomListColumns(IReportFieldProvider roomFieldProvider)
        {
            var propertyMapper = mapperFactory.Get<Room>();

            var fields = new List<IReportField>();

            AddReportField(roomFieldProvider, propertyMapper.GetProperty(r => r.RoomFunctionNumber), 60, fields);
            AddReportField(roomFieldProvider, propertyMapper.GetProperty(r => r.Name), ReportUnitType.RemainingWidth, fields);
            AddReportField(roomFieldProvider, propertyMapper.GetProperty(r => r.ProgramArea), 40, fields);
            AddReportField(roomFieldProvider, propertyMapper.GetProperty(r => r.DesignedArea), 40, fields);

            return fields;
        }

        private void AddReportField(IReportFieldProvider roomFieldProvider, IAttributeDefinition definition, double width, IList<IReportField> fields)
        {
            var reportFieldMaybe = roomFieldProvider.Get(definition);
            if (!reportFieldMaybe.HasValue)
                return;

            var reportField = reportFieldMaybe.Value;
            // A width of -1 (ReportUnitType.RemainingWidth) marks the column that takes the
            // leftover space, here Name. The cast truncates, so -1.5 would also match, while 60 or
            // 40 take the fixed branch as that many millimetres.
            if (width < 0 && (int)width == ReportUnitType.RemainingWidth)
            {
                reportField.UseRemainingWidth = true;
                reportField.Width = new UnitValue(width, ReportUnitType.MilliMeter);
            }
            else
            {
                reportField.UseRemainingWidth = false;
                reportField.Width = new UnitValue(width, ReportUnitType.MilliMeter);
            }
            fields.Add(reportField);
        }
    }
}
