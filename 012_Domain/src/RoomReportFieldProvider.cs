/*
 * Supplies report fields for room attributes. The constructor gets the Room property mapper and
 * fills a dictionary keyed by each definition's StringId. Fixed room properties map to attribute
 * XPaths, while configured core and measurement fields map to property or measurement elements
 * selected by a sanitized label. Get looks up a definition by StringId and hands out a clone, so
 * callers such as DefaultFieldProvider can set widths without touching the cached field.
 */
using System;
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;

namespace Domain
{
    public class RoomReportFieldProvider : IReportFieldProvider
    {
        private readonly IItemPropertyMapper<Room> mapper;
        private readonly IRoomPropertyMapperSettings mapperSettings;
        private readonly Dictionary<string, IReportField> reportFields;

        public RoomReportFieldProvider(IItemPropertyMapperFactory mapperFactory, IRoomPropertyMapperSettings mapperSettings)
        {
            mapper = mapperFactory.Get<Room>();
            this.mapperSettings = mapperSettings;
            // Ordinal comparison makes StringId lookups exact and case-sensitive.
            reportFields = new Dictionary<string, IReportField>(StringComparer.Ordinal);
            BuildReportFields();
        }

        public Maybe<IReportField> Get(IAttributeDefinition definition)
        {
            // Unknown definitions yield Nothing. The clone keeps the definition and XPath and
            // copies Width, while Label and UseRemainingWidth start fresh from its constructor.
            if (reportFields.ContainsKey(definition.StringId))
            {
                return Maybe.AThing(reportFields[definition.StringId].Clone());
            }

            return Maybe<IReportField>.Nothing;
        }

        private void AddReportField(IAttributeDefinition definition, string xpath)
        {
            // Dictionary.Add throws if two definitions share a StringId, so each property can be
            // registered only once.
            reportFields.Add(definition.StringId, new RoomReportField(definition, definition.Label, xpath));
        }

        private void AddReportField(IAttributeDefinition definition, string name, string xpath)
        {
            reportFields.Add(definition.StringId, new RoomReportField(definition, name, xpath));
        }

        private void BuildReportFields()
        {
            AddReportField(mapper.GetProperty(p => p.Id), "@room_id");
            AddReportField(mapper.GetProperty(p => p.RoomFunctionNumber), "@room_func_no");
            AddReportField(mapper.GetProperty(p => p.Number), "@architect_no");
            AddReportField(mapper.GetProperty(p => p.Name), "@name");
            AddReportField(mapper.GetProperty(p => p.Note), "@room_note");
            AddReportField(mapper.GetProperty(p => p.UserRoomNumber), "@user_room_no");
            AddReportField(mapper.GetPropertyRecursiveById("drawing_no"), "@drawing_no");
            AddReportField(mapper.GetProperty(p => p.DrawingName), "@drawing_name");

            // Core field definitions are looked up by name. The sanitized name becomes the field's
            // display name and the value inside the single-quoted label test of the XPath.
            mapperSettings.RoomCoreFields.ForEach(field =>
            {
                IAttributeDefinition attr = mapper.GetExtraPropertyDefinition<RoomCoreValue>(field.Name);
                string xpath = ReplaceIllegalXmlCharacters(field.Name);
                AddReportField(attr, xpath, "property[@label = '" + xpath + "']/text()");
            });

            mapperSettings.RoomMeasurementFields.ForEach(field =>
            {
                // Measurement definitions are looked up by field Id, but the label in the XPath
                // still comes from the sanitized field name.
                IAttributeDefinition attr = mapper.GetExtraPropertyDefinition<RoomMeasurementValue>(field.Id);
                string xpath = ReplaceIllegalXmlCharacters(field.Name);
                AddReportField(attr, xpath, "measurement[@label = '" + xpath + "']/text()");
            });

            AddReportField(mapper.GetProperty(p => p.ProgramArea), "@program_area");
            AddReportField(mapper.GetProperty(p => p.DesignedArea), "@design_area");
        }

        /// <summary>
        /// Null and empty input are returned unchanged. Otherwise every character in the illegal
        /// set becomes '_', and the first character is also replaced by '_' unless it lies in
        /// 'A'-'Z' or 'a'-'z'. A name starting with '9', for example, yields one starting with '_'.
        /// </summary>
        private string ReplaceIllegalXmlCharacters(string input)
        {
            if (input == null) return null;
            int length = input.Length;
            if (length > 0)
            {
                char[] chars = input.ToCharArray();
                for (int i = 0; i < length; i++)
                {
                    if (ReportFieldUtils.IsIllegalCharacter(chars[i]))
                    {
                        chars[i] = '_';
                    }
                }

                char firstChar = chars[0];
                if (!(firstChar.IsInRange('A', 'Z') || (firstChar.IsInRange('a', 'z'))))
                {
                    chars[0] = '_';
                }

                return new string(chars);
            }

            return input;
        }
    }
}
