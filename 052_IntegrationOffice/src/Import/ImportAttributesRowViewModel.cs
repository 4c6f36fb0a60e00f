/*
 * Backs one row of the attribute mapping, where the user picks an attribute and types the Excel
 * column it is read from. Setting ExcelColumn upper-cases the letter, marks the row for import
 * when it is non-empty, revalidates it and raises ExcelColumnHasChanged. HasError combines these
 * flags with the import mode held by the shared import context, whose option-change event makes
 * the row re-notify HasError.
 */
using Frontend.WPF.ViewModel;
using Integration.Concepts.Import;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Languages;
using Infrastructure.Extensions;

namespace Integration.Office.Import
{
    public class ImportAttributesRowViewModel : ViewModelBase
    {
        private readonly IImportContext importContext;
        private bool isExcelColumnValid;
        private string excelColumn;
        private bool isToImport;
        private IImportAttribute selectedAttribute;

        public ImportAttributesRowViewModel(IImportContext importContext, ImportAttributesRow row)
        {
            this.importContext = importContext;

            Row = row;

            Attributes = new ReadOnlyCollection<IImportAttribute>(Row.Attributes.AsList());
            // Starts with the first attribute of the row, or null if the row offers none.
            SelectedAttribute = Attributes.FirstOrDefault();

            this.importContext.ImportOptionSelectionChanged += () => Notify(nameof(HasError));
        }

        public event System.Action ExcelColumnHasChanged;

        public ImportAttributesRow Row { get; }

        public IReadOnlyCollection<IImportAttribute> Attributes { get; }

        public IImportAttribute SelectedAttribute
        {
            get { return selectedAttribute; }
            set
            {
                selectedAttribute = value;
                Notify(nameof(SelectedAttribute));
            }
        }

        public bool IsMandatoryOnImport => Row.IsMandatoryOnImport;

        /// <summary>
        /// Unlike IsMandatoryOnImport this is not taken from the row; it stays false until a caller
        /// sets it.
        /// </summary>
        public bool IsMandatoryOnUpdate { get; set; }

        public bool IsExtended => Row.IsExtended;

        public bool IsToImport
        {
            get { return isToImport; }
            set
            {
                isToImport = value;
                Notify(nameof(IsToImport));
                Notify(nameof(HasError));
            }
        }

        public string ExcelColumn
        {
            get { return excelColumn; }
            set
            {
                // Stored upper-cased, so "c" becomes "C"; clearing the text also clears
                // IsToImport.
                excelColumn = value?.ToUpperInvariant();
                Notify(nameof(ExcelColumn));
                IsToImport = !excelColumn.IsNullOrEmpty();
                IsExcelColumnValid = ExcelWrapperBase.IsValidColumnId(value);
                ExcelColumnHasChanged?.Invoke();
            }
        }

        public bool IsExcelColumnValid
        {
            get { return isExcelColumnValid; }
            set
            {
                // Returns early when unchanged, so the context's row-changed event fires only on a
                // real change.
                if (isExcelColumnValid == value) return;
                isExcelColumnValid = value;
                Notify(nameof(IsExcelColumnValid));
                Notify(nameof(HasError));
                importContext.ImportAttributesRowChanged.Fire();
            }
        }

        public bool HasError
        {
            get
            {
                // Mandatory on import counts only in the import-only and import-and-update modes;
                // e.g. in update-only mode an unmapped row that is mandatory only on import is not
                // an error.
                if (IsMandatoryOnImport && (importContext.IsImportOnly || importContext.IsImportAndUpdate))
                {
                    if (!IsToImport)
                    {
                        return true;
                    }
                }

                if (IsMandatoryOnUpdate && (importContext.IsImportAndUpdate || importContext.IsUpdateOnly))
                {
                    if (!IsToImport)
                    {
                        return true;
                    }
                }

                // A mapped row is still in error when its column letter is invalid; an unmapped
                // row that is not mandatory in the current mode never is.
                return IsToImport && !isExcelColumnValid;
            }
        }

        public string ToolTip
        {
            get
            {
                // The combined case is checked first so a row mandatory in both modes gets that
                // single message; SelectedAttribute is dereferenced here, so it must not be null
                // for a mandatory row.
                if (IsMandatoryOnImport && IsMandatoryOnUpdate)
                {
                    return Language.GetLang("LANG_ATTRIBUTE_IS_MANDATORY_WHEN_IMPORTING_AND_UPDATING", SelectedAttribute.LabelShort);
                }
                else if (IsMandatoryOnImport)
                {
                    return Language.GetLang("LANG_ATTRIBUTE_IS_MANDATORY_WHEN_IMPORTING", SelectedAttribute.LabelShort);
                }
                else if (IsMandatoryOnUpdate)
                {
                    return Language.GetLang("LANG_ATTRIBUTE_IS_MANDATORY_WHEN_UPDATING", SelectedAttribute.LabelShort);
                }

                return string.Empty;
            }
        }
    }
}
