/*
 * Holds one row of an import mapping that pairs an attribute definition with a spreadsheet column
 * and flags the row as an error when it is marked for import but its column id is invalid. Setting
 * the column or the import flag raises change notifications for HasError, so bindings see it
 * change.
 */
using Frontend.WPF.ViewModel;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Integration.Excel;

namespace Integration.Office.Import
{
	public class AttributeToColumnMapViewModel : ViewModelBase
	{
		private readonly IItemPropertyMapperAttributeDescriptorBuilder itemPropertyMapperAttributeDescriptorBuilder;

		private bool isExcelColumnValid;
		private string excelColumn;
		private bool isToImport;
		private bool isEnabled;

		public AttributeToColumnMapViewModel(IItemPropertyMapperAttributeDescriptorBuilder itemPropertyMapperAttributeDescriptorBuilder, AttributeDefinition attributeDefinition, bool isMandatory)
		{
			this.itemPropertyMapperAttributeDescriptorBuilder = itemPropertyMapperAttributeDescriptorBuilder;
			AttributeDefinition = attributeDefinition;
			IsMandatory = isMandatory;
			isEnabled = true;
		}

		public AttributeDefinition AttributeDefinition { get; }

		/// <summary>
		/// Asks the builder for a descriptor on every read; nothing is cached.
		/// </summary>
		public string FullPathLabel => itemPropertyMapperAttributeDescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(AttributeDefinition).Label;

		public short AttributeLabelWidth { get; set; }
		public bool IsMandatory { get; set; }

		public bool IsToImport
		{
			get => isToImport;

			set
			{
				isToImport = value;
				Notify(nameof(IsToImport));
				// HasError reads isToImport, so it must be re-notified here.
				Notify(nameof(HasError));
			}
		}

		public bool IsEnabled
		{
			get => isEnabled;

			set
			{
				isEnabled = value;
				Notify(nameof(IsEnabled));
			}
		}

		public string ExcelColumn
		{
			get => excelColumn;

			set
			{
				excelColumn = value;
				Notify(nameof(ExcelColumn));
				// Set through the property, not the field, so HasError is notified as well.
				IsExcelColumnValid = ExcelWrapperBase.IsValidColumnId(value);
			}
		}

		public bool IsExcelColumnValid
		{
			get => isExcelColumnValid;

			set
			{
				isExcelColumnValid = value;
				Notify(nameof(IsExcelColumnValid));
				Notify(nameof(HasError));
			}
		}

		/// <summary>
		/// Validity starts false, so ticking IsToImport before any column is entered shows an error
		/// at once.
		/// </summary>
		public bool HasError => isToImport && !isExcelColumnValid;
	}
}
