/*
 * Edits a composite Excel column whose text comes from a format template with numbered
 * placeholders, filled in from a list of source columns. FormatTemplate and Sources read and write
 * straight through to the column assigned via Column, so Column must be set before any other
 * member is used. ChangeAttributesCommand publishes a multi-attribute picker request and, if the
 * dialog is confirmed, replaces Sources with one simple column per chosen attribute. Each change
 * raises notifications for the template, the sources and both preview strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Events;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Office.ExcelExport;
using Integration.Office.ExcelExport.ExcelColumns;
using static Frontend.Infrastructure.Notification.Messenger;
using AttributePicker = Frontend.Controls.WPF.AttributePicker;

namespace Desktop.Reports.ExcelExport.ViewModels
{
    public class CompositeColumnDetailViewModel<TItem> : DialogViewModel where TItem : DbParametricItem, new()
    {
        /// <summary>
        /// Null until Column is set, and left null when the assigned value is not a
        /// CompositeExcelColumn because of the as cast.
        /// </summary>
        private CompositeExcelColumn column;

        public CompositeColumnDetailViewModel()
        {
            ChangeAttributesCommand = new DelegateCommand(() => this.ShowColumnPickerDialog());
        }

        public DelegateCommand ChangeAttributesCommand { get; set; }

        public string FormatTemplate
        {
            get => column.FormatTemplate;
            set
            {
                column.FormatTemplate = value;
                Refresh();
            }
        }
        
        public IList<IExcelColumn> Sources
        {
            get => column.Sources;
            set => column.Sources = value;
        }

        public IExcelColumn Column
        {
            get
            {
                // Both wrapper properties read this same field, so these assignments hand back the
                // column with its current template and sources.
                column.FormatTemplate = FormatTemplate;
                column.Sources = Sources;
                return column;
            }
            set
            {
                column = value as CompositeExcelColumn;
                Refresh();
            }
        }

        public string SourcesNumbered
        {
            get
            {
                var result = string.Empty;
                // Indexes start at 0 to match the placeholders, e.g. sources "Name" and "City"
                // give "0 - Name" and "1 - City", each on its own line.
                for (var i = 0; i < Sources.Count; i++)
                {
                    result += $"{i} - {Sources[i].DisplayName}{Environment.NewLine}";
                }

                return result;
            }
        }
                
        public string FormatExample
        {
            get
            {
                var result = FormatTemplate;
                for (var i = 0; i < Sources.Count; i++)
                {
                    // The interpolated string yields "{0}", "{1}" and so on; template "{0}, {1}"
                    // with sources Name and City becomes "Name, City", while a placeholder with no
                    // matching source stays as written.
                    result = result.Replace($"{{{i}}}", Sources[i].DisplayName);
                }
                return result;
            }
        }

        private void ShowColumnPickerDialog()
        {
            var mapper = LegacyItemPropertyMapperFactory.Create<TItem>();
            var builder = new ItemPropertyMapperExcelColumnBuilder<TItem>(mapper, ItemPropertyMapperAttributeDescriptorBuilder.Create(mapper));
            var attributeDescriptors = builder.GetAllAttributeDescriptors().ToList();
            // Only attributes whose StringId matches one of the descriptors exported for TItem can
            // be picked.
            Func<IAttributeDescriptor, bool> allowSelectingDescriptor =
                descriptor => attributeDescriptors.Any(legalDesc => legalDesc.Attribute.StringId == descriptor.Attribute.StringId);
            // Attributes already used by the current sources start out selected, matched by
            // StringId.
            var preSelected = attributeDescriptors
                .Where(desc => Sources.SelectMany(col => col.AttributeDefinitions).Select(ad => ad.StringId).Contains(desc.StringId));
            var attrFactory = new AttributePicker.AttributeFactory(builder.SingleAttributeBuilder);
            var included = attrFactory.CreateFrom(preSelected);
            var request = new RequestSelectMultipleAttributesDialog(typeof(TItem), included, allowSelectingDescriptor, Languages.Language.GetLang("LANG_CHOOSE_COLUMNS_TO_INCLUDE"), new ExcelExportAvailableAttributeRuleProvider());
            GlobalMessenger.Publish(request);

            // The outcome is read right after Publish returns, and a cancelled dialog leaves
            // Sources unchanged.
            if (!request.WasDialogClosedSuccessfully)
            {
                return;
            }
            var simpleColumns = new List<IExcelColumn>();
            // The old sources are replaced entirely by plain columns, one per selected attribute,
            // in selection order.
            request.SelectedAttributes.ForEach(selectedDescriptor =>
                simpleColumns.Add(new ExcelColumn(selectedDescriptor)));
            Sources = simpleColumns;

            Refresh();
        }

        private void Refresh()
        {
            Notify(() => Sources);
            Notify(() => FormatTemplate);
            Notify(() => SourcesNumbered);
            Notify(() => FormatExample);
        }
    }
}
