/*
 * Imports occurrences from Excel rows, using a classification number in each row as the key. For
 * each row, DoImportRow reads the key column and looks the number up with the classification
 * manager. It rejects numbers that are invalid, components whose system is missing, and numbers
 * already present. It then builds a per-row save validator carrying article and product options,
 * lets the base import save the occurrence, creates the matching system or component record, and
 * re-reads the stored number to confirm it. BeforeImportValidateSettingsForConfiguration captures
 * the article and product column rows that the validator builders later read row by row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Desktop.Common.Dialogs.Articles;
using Domain;
using Domain.Services;
using Domain.Services.EquipmentLists;
using Domain.Services.Products;
using Domain.Services.Systems;
using Frontend.Controls.WPF.Progress;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Frontend.WPF.Utils;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Preferences;
using Integration.Concepts.Import;
using Integration.Concepts.Import.Classifications;
using Integration.Concepts.Import.Data;
using Integration.Concepts.Import.Errors;
using Integration.Concepts.Import.OccurrenceImporter;
using Integration.Concepts.Import.Validators;
using Integration.Office;
using Integration.Office.Import;
using Languages;
using IImportErrorWithContext = Integration.Concepts.Import.IImportErrorWithContext;
using ImportErrorWithContext = Integration.Concepts.Import.ImportErrorWithContext;

namespace Desktop.Common.Occurrences.Import
{
    /// <summary>
    /// Articles are created by default when they are not found. An article is only created when
    /// this flag is on and an article name column is mapped.
    /// </summary>
    public class ImportOccurrenceFromExcelByClassificationNumberViewModel : ImportEntityFromExcelViewModelBase<Occurrence>
    {
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly ITfmClassificationManager tfmClassificationManager;
        private readonly IArticleClassificationService articleClassificationService;
        private readonly IProductCreateService productCreateService;
        private readonly ArticleSuggestionsServiceForCreateComponent suggestionsServiceForComponent;
        private readonly ArticleSuggestionsServiceForCreateSystemComponent suggestionsServiceForSystemComponent;
        private readonly IDbItemBuilder<ArticleLevel> articleLevelBuilder;
        private readonly IItemCache itemCache;
        private readonly IEquipmentListService equipmentListService;
        /// <summary>
        /// These five column rows are filled by RemoveProductRows. Each one stays null when its
        /// column is not mapped, and CheckForProduct and the validator builders treat null as no
        /// data.
        /// </summary>
        private ImportAttributesRowViewModel articleNameImportRowAttribute;
        private ImportAttributesRowViewModel productNameImportRowAttribute;
        private ImportAttributesRowViewModel productNumberImportRowAttribute;
        private ImportAttributesRowViewModel productSupplierNameImportRowAttribute;
        private ImportAttributesRowViewModel productManufacturerNameImportRowAttribute;

        /// <summary>
        /// This is the StringId of the key attribute. The update-key row is narrowed to this one
        /// attribute.
        /// </summary>
        private readonly string classificationId = "classification_number";
        /// <summary>
        /// This is the StringId of the article name column. That column is pulled out of the base
        /// mapping and passed to the validators instead.
        /// </summary>
        private readonly string articleId = "article_id_name";
        /// <summary>
        /// This is the database preference name read once in the constructor to set the
        /// classification system.
        /// </summary>
        private readonly string classificationPreference = "classification-numbering";

        public bool FindItem { get; set; } = true;
        public override bool CreateArticlesIfNotExisting { get; set; } = true;

        public ImportOccurrenceFromExcelByClassificationNumberViewModel(
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IOpenFileDialogService openFileDialogService,
            IProgressDialogService progressDialogService,
            IMessageBoxService messageBoxService,
            IShowTextFileService showTextFileService,
            IImporterService<Occurrence> importerService,
            OccurrenceConfigurationBuilder configurationBuilder,
            IExcelAttributeProvider attributeProvider,
            ITfmClassificationManager tfmClassificationManager,
            IDbPreferenceService dbPreferenceService,
            IArticleClassificationService articleClassificationService,
            IProductCreateService productCreateService,
            ArticleSuggestionsServiceForCreateComponent suggestionsServiceForComponent,
            ArticleSuggestionsServiceForCreateSystemComponent suggestionsServiceForSystemComponent,
            IDbItemBuilder<ArticleLevel> articleLevelBuilder,
            Mediator scope,
            IItemCache itemCache,
            IEquipmentListService equipmentListService,
            ICreateNewItemFactory createNewItemFactory,
            ISqlExecuter sqlExecuter,
            IWrapperForExcel wrapperForExcel)
            : base(itemPropertyMapperFactory, openFileDialogService, progressDialogService, messageBoxService, showTextFileService, importerService, configurationBuilder, attributeProvider, scope, createNewItemFactory, sqlExecuter, wrapperForExcel)
        {
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.tfmClassificationManager = tfmClassificationManager;
            this.articleClassificationService = articleClassificationService;
            this.productCreateService = productCreateService;
            this.suggestionsServiceForComponent = suggestionsServiceForComponent;
            this.suggestionsServiceForSystemComponent = suggestionsServiceForSystemComponent;
            this.articleLevelBuilder = articleLevelBuilder;
            this.itemCache = itemCache;
            this.equipmentListService = equipmentListService;
            // The classification system comes from a database preference looked up with a null
            // default. If the preference is absent, the classification system is left null.
            ClassificationSystem = dbPreferenceService.GetDatabasePreference(this.classificationPreference, null)?.ToString();
            // DoImportRow reads the classification number through the update-key row for every
            // row. The key is therefore also enabled for plain import, not only for update.
            UseUpdateKeyAlsoForImport = true;
        }

        public override string IdentificationOptionForEntityLabel => Language.GetLang("LANG_CLASSIFICATION_NUMBER");

        public override bool IsShowClassificationGui { get; } = true;
        /// <summary>
        /// This is the fallback level id for new items when the suggestion services give no level,
        /// or a level with id 0. It is 0 unless set.
        /// </summary>
        public int DefaultItemGroupId { get; set; }

        public override void Initialize()
        {
            // The base setup runs first. Afterwards, each connections group gets the current
            // session cast to OccurrenceImportSessionViewModel. The cast gives null if the session
            // is any other type.
            base.Initialize();
            RegularAttributesGroupVms.Where(group => group is OccurrenceConnectionsGroupViewModel)
                                                            .Cast<OccurrenceConnectionsGroupViewModel>()
                                                            .ForEach(group => {
                                                                group.ImportSession = ImportSession as OccurrenceImportSessionViewModel;
                                                            });
        }

        /// <summary>
        /// Connections groups get their own view model bound to this import. Every other group type
        /// falls through to the base factory.
        /// </summary>
        protected override ImportAttributesGroupViewModel CreateGroupViewModel(ImportAttributesGroup @group)
        {
            if (group is OccurrenceConnectionsImportAttributesGroup)
            {
                return new OccurrenceConnectionsGroupViewModel(this, (OccurrenceConnectionsImportAttributesGroup)group);
            }

            return base.CreateGroupViewModel(group);
        }

        /// <summary>
        /// Only the classification number attribute is kept as the key, and the key is mandatory on
        /// update. If no candidate has that StringId, the row is built from an empty sequence.
        /// </summary>
        protected override ImportAttributesRowViewModel CreateImportAttributesToUseAsKeyForUpdateVm(IEnumerable<IImportAttribute> attributesToUseAsKeyForUpdate)
        {
            attributesToUseAsKeyForUpdate = attributesToUseAsKeyForUpdate.Where(x => x.AttributeDefinition.StringId == classificationId);
            return new ImportAttributesRowViewModel(this, new ImportAttributesRow(attributesToUseAsKeyForUpdate, true)) { IsMandatoryOnUpdate = true };
        }

        protected override ObservableCollection<ImportAttributesGroupViewModel> GetRegularAttributesGroupVms()
        {
            return base.GetRegularAttributesGroupVms();
        }

        /// <summary>
        /// The checks run in order, and each rejection returns no items plus one error. For
        /// example, a component number whose system exists but whose component does not passes both
        /// checks and is imported. A system number whose system already exists is rejected as
        /// already imported.
        /// </summary>
        protected override ImportResult<Occurrence> DoImportRow(ImportConfiguration importConfiguration, DataRow dataRow, IImportSession<Occurrence> importSession, IItemToSaveValidator<Occurrence> itemToSaveValidator)
        {
            // A number that fails parsing stops the row here, with the errors produced by the
            // lookup.
            if (!ParseNumberAndCreateValidator(dataRow, out var number, out var parseResult, out var itemSaveValidator, out var parseErrors))
            {
                return new ImportResult<Occurrence>(Enumerable.Empty<Occurrence>(), parseErrors);
            }

            // A component can only be attached to an existing system, so the missing system is
            // reported before the duplicate check.
            if (parseResult.IsComponent && !parseResult.SystemExists)
            {
                var error = new ImportErrorWithContext(new ImportDataContext(dataRow), new ValueValidationError(number, Language.GetLang("LANG_SYSTEM_DOES_NOT_EXIST")));
                return new ImportResult<Occurrence>(Enumerable.Empty<Occurrence>(), new[] { error });
            }
               
            // A number counts as already imported when the record of its own kind exists: the
            // component for component numbers, the system for system numbers.
            if ((parseResult.IsComponent && parseResult.ComponentExists) || (parseResult.IsSystem && parseResult.SystemExists))
            {
                var error = new ImportErrorWithContext(new ImportDataContext(dataRow), new ValueValidationError(number, Language.GetLang("LANG_ALREADY_IMPORTED")));
                return new ImportResult<Occurrence>(Enumerable.Empty<Occurrence>(), new[] { error });
            }

            // The validator built from this row's classification is passed to the base import in
            // place of the itemToSaveValidator argument.
            var result = base.DoImportRow(importConfiguration, dataRow, importSession, itemSaveValidator);

            // System or component records are created only for rows the base import saved without
            // errors.
            if (!result.HasErrors)
            {
               CreateSystemOrComponent(result, parseResult);
            }

            // Only the first affected occurrence is checked. The check runs whenever items were
            // affected, even if the result also carries errors.
            if (result.AffectedItems.Any())
            {
                var numberFromDb = SqlExecuter.ExecuteScalar<string>(
                    "SELECT classification_number FROM occurrence WHERE occurrence_id = :id", new ParamDictionary()
                    {
                        ["id"] = result.AffectedItems.First().Id,
                    }
                );

                // The comparison ignores case, so "ab.1" stored for "AB.1" passes. Any other
                // difference throws ImportException instead of returning a row error.
                if (!string.Equals(numberFromDb, number, StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ImportException("Got wrong number in db after import. Got: '" + numberFromDb + "', Expected: '" + number + "'");
                }
            }

            return result;
        }

        protected override IImportSession<Occurrence> CreateImportSession()
        {
            // The session view model wraps a new occurrence session built on the item cache and
            // equipment list service. It also gets the equipment list types currently in the
            // cache.
            return new OccurrenceImportSessionViewModel(new OccurrenceImportSession(itemCache, equipmentListService), itemCache.Items<EquipmentListType>());
        }

        private int GetDefaultItemGroupFromUserDialog()
        {
            // The dialog is marshalled onto the UI thread at Send priority, because the import
            // itself runs off that thread.
            UiThreadMarshaller marshaller = new UiThreadMarshaller();

            // itemGroupId stays 0 unless the dialog's callback sets it to the chosen level before
            // the method returns.
            int itemGroupId = 0;
            marshaller.MarshallMethod(() =>
            {
                DialogHelper.ShowDialog(new ArticleLevelEntryDialog((level) => { itemGroupId = level.Id; }, articleLevelBuilder, itemPropertyMapperFactory, Language.GetLang("LANG_CHOOSE_ITEM_GROUP")).View);

            }, DispatcherPriority.Send);

            return itemGroupId;
        }

        protected override IEnumerable<ImportAttributesRowViewModel> BeforeImportValidateSettingsForConfiguration(IEnumerable<ImportAttributesRowViewModel> rowVmsToImport, out IEnumerable<Integration.Concepts.Import.IImportError> errors)
        {
            // The base validation runs first. The product and article rows are then taken out of
            // its output, not out of the caller's sequence.
            var rows = base.BeforeImportValidateSettingsForConfiguration(rowVmsToImport, out errors).ToList();
            RemoveProductRows(rows);
            return rows;
        }

        /// <summary>
        /// This stores the four product column rows so the validators can read them per data row.
        /// It also removes them from the list passed in, so the base import does not map those
        /// columns onto the occurrence itself. Rows that are not mapped stay null, and removing a
        /// null does nothing.
        /// The article name row goes the same way: an article name the base import can't find
        /// would fail the row before the validator could create the article.
        /// </summary>
        private void RemoveProductRows(List<ImportAttributesRowViewModel> rowVmsToImportList)
        {
            // FirstOrDefault keeps only the first row mapped to each attribute id, so any later
            // duplicates stay in the list.
            articleNameImportRowAttribute = rowVmsToImportList.FirstOrDefault(x => x.SelectedAttribute.StringId == articleId);
            productNumberImportRowAttribute = rowVmsToImportList.FirstOrDefault(x => x.SelectedAttribute.StringId == "product_id_no");
            productNameImportRowAttribute = rowVmsToImportList.FirstOrDefault(x => x.SelectedAttribute.StringId == "product_id_name");
            productSupplierNameImportRowAttribute = rowVmsToImportList.FirstOrDefault(x => x.SelectedAttribute.StringId == "product_id_supplier_id_name");
            productManufacturerNameImportRowAttribute = rowVmsToImportList.FirstOrDefault(x => x.SelectedAttribute.StringId == "product_id_manufacturer_id_name");

            rowVmsToImportList.Remove(articleNameImportRowAttribute);
            rowVmsToImportList.Remove(productNumberImportRowAttribute);
            rowVmsToImportList.Remove(productNameImportRowAttribute);
            rowVmsToImportList.Remove(productSupplierNameImportRowAttribute);
            rowVmsToImportList.Remove(productManufacturerNameImportRowAttribute);
        }

        /// <summary>
        /// parseResult is always set. When the lookup reports an invalid classification, this
        /// returns false with one error tied to the key column and a null validator. Otherwise it
        /// returns true with no errors and a validator chosen by classification kind.
        /// </summary>
        private bool ParseNumberAndCreateValidator(DataRow dataRow, out string classificationNumber, out ClassificationLookupResult parseResult, out IItemToSaveValidator<Occurrence> itemToSaveValidator, out IEnumerable<IImportErrorWithContext> errors)
        {
            classificationNumber = GetValueFromRow(dataRow, this.ImportAttributesToUseAsKeyForUpdateVm);
            parseResult = tfmClassificationManager.LookupClassification(classificationNumber);
            // An empty error array is the default, so callers get a non-null sequence when parsing
            // succeeds.
            errors = new IImportErrorWithContext[0];
            if (!parseResult.ValidClassification)
            {
                errors = new[] { new ImportErrorWithContext(new ImportDataContext(dataRow, new ColumnDefinition(ImportAttributesToUseAsKeyForUpdateVm.ExcelColumn)), new ValueValidationError(classificationNumber, GetInvalidReason(parseResult.InvalidReason, classificationNumber).ToString())) };
            }
            if (errors.Any())
            {
                itemToSaveValidator = null;
                return false;
            }

            var articleName = GetValueFromRow(dataRow, articleNameImportRowAttribute);
            // Article creation needs both the flag and a mapped article name column. Without the
            // column, the validator only matches existing articles.
            var shouldCreateArticles = this.CreateArticlesIfNotExisting && articleNameImportRowAttribute != null;
            itemToSaveValidator = GetItemSaveValidator(parseResult, articleName, shouldCreateArticles, dataRow);
            return true;
        }

        /// <summary>
        /// This returns true when any one of the four product columns is mapped and has a non-empty
        /// value in this row. For example, a row with only a supplier name set still counts as
        /// having a product.
        /// </summary>
        private bool CheckForProduct(DataRow dataRow)
        {
            return RowExistsAndHasData(dataRow, productNameImportRowAttribute)
                || RowExistsAndHasData(dataRow, productNumberImportRowAttribute)
                || RowExistsAndHasData(dataRow, productSupplierNameImportRowAttribute)
                || RowExistsAndHasData(dataRow, productManufacturerNameImportRowAttribute);
        }

        private bool RowExistsAndHasData(DataRow dataRow, ImportAttributesRowViewModel importAttribute)
        {
            // A column that is not mapped and a mapped column with an empty cell both count as no
            // data.
            return importAttribute != null && !string.IsNullOrEmpty(GetValueFromRow(dataRow, importAttribute));
        }

        /// <summary>
        /// System numbers get the system component validator. Every other valid number takes the
        /// component path.
        /// </summary>
        private IItemToSaveValidator<Occurrence> GetItemSaveValidator(ClassificationLookupResult parseResult, string articleName, bool shouldCreateArticles, DataRow dataRow)
        {
            if (parseResult.IsSystem)
            {
                return CreateSystemComponentSaveValidator(parseResult, articleName, shouldCreateArticles, dataRow);
            }
            return CreateComponentSaveValidator(parseResult, articleName, shouldCreateArticles, dataRow);
        }

        private IItemToSaveValidator<Occurrence> CreateComponentSaveValidator(ClassificationLookupResult parseResult, string articleName, bool shouldCreateArticles, DataRow dataRow)
        {
            // This builds the component's classification entry from the lookup, to drive the
            // article suggestions and the level choice below.
            var classificationEntry = new ClassificationEntry
            {
                Id = parseResult.ComponentClassificationId,
                ClassificationType = new ClassificationType()
                {
                    Id = parseResult.ComponentClassificationTypeId,
                },
                Code = parseResult.ComponentClassificationCode,
            };

            // The suggested articles become the AllowedArticles the validator may match against
            // the row's article name.
            var suggestedArticles = suggestionsServiceForComponent.GetSuggestionForClassification(classificationEntry, articleName);

            // RunNo and the classification ids come from the component side of the lookup, while
            // SystemClassificationTypeId comes from the parent system.
            var options = new ComponentOccurrenceOptions()
            {
                AllowedArticles = suggestedArticles,
                ArticleName = articleName,
                ClassificationId = parseResult.ComponentClassificationId,
                ClassificationTypeId = parseResult.ComponentClassificationTypeId,
                CreateArticleIfNotFound = shouldCreateArticles,
                LevelIdForNewItems = GetItemGroupForComponentId(classificationEntry),
                SystemClassificationTypeId = parseResult.SystemClassificationTypeId,
                RunNo = parseResult.ComponentRunNumber,
            };

            // All four product values are read once any one of them is present. The values that
            // are missing may be empty.
            if (CheckForProduct(dataRow))
            {
                options.HasProduct = true;
                options.ProductName = GetValueFromRow(dataRow, productNameImportRowAttribute);
                options.ProductNumber = GetValueFromRow(dataRow, productNumberImportRowAttribute);
                options.ProductManufacturer = GetValueFromRow(dataRow, productManufacturerNameImportRowAttribute);
                options.ProductSupplier = GetValueFromRow(dataRow, productSupplierNameImportRowAttribute);
            }

            return new ComponentOccurrenceByClassificationToSaveValidator(options, articleClassificationService, productCreateService);
        }

        private int GetItemGroupForComponentId(ClassificationEntry classificationEntry)
        {
            // A suggested level is used only when it is non-null with a non-zero id. Otherwise the
            // fallback is DefaultItemGroupId.
            var suggestedItem = suggestionsServiceForComponent.GetSuggestedNewItem(classificationEntry);

            if (suggestedItem.Level != null && suggestedItem.Level?.Id != 0)
            {
                return suggestedItem.Level.Id;
            }

            return DefaultItemGroupId;
        }

        private int GetItemGroupForSystemComponentId(ClassificationEntry classificationEntry)
        {
            // Only the first suggestion is used. No suggestion, a null level or a level id of 0
            // all fall back to DefaultItemGroupId.
            var suggestedItem = suggestionsServiceForSystemComponent.GetSuggestionForNew(classificationEntry).FirstOrDefault();

            if (suggestedItem?.Level != null && suggestedItem.Level?.Id != 0)
            {
                return suggestedItem.Level.Id;
            }

            return DefaultItemGroupId;
        }

        /// <summary>
        /// Each known invalid reason maps to a localized message that includes the classification
        /// number. Any other reason gives an empty message.
        /// </summary>
        private FormattableString GetInvalidReason(InvalidReason parseResultInvalidReason, string classification)
        {
            switch (parseResultInvalidReason)
            {
                case InvalidReason.NoClassificationEntryInDatabase:
                    return Language.Get("LANG_INVALID_CLASSIFICATION_PART_NOT_AVAILABLE", classification);
                case InvalidReason.ClassificationNotPossibleInDatabase:
                    return Language.Get("LANG_INVALID_CLASSIFICATION_NOT_CONFIGURED", classification);
                case InvalidReason.NotTfmClassification:
                    return Language.Get("LANG_INVALID_CLASSIFICATION_NOT_TFM", classification);
                default:
                    return string.Empty.ToFormattableOrEmpty();
            }
        }

        private void CreateSystemOrComponent(ImportResult<Occurrence> importResult, ClassificationLookupResult parseResult)
        {
            // System numbers create systems and component numbers create components. A result that
            // is neither creates nothing.
            if (parseResult.IsSystem)
            {
                CreateSystem(importResult, parseResult);
            }
            else if (parseResult.IsComponent)
            {
                CreateComponent(importResult, parseResult);
            }
        }

        private void CreateComponent(ImportResult<Occurrence> importResult, ClassificationLookupResult parseResult)
        {
            // A component record is created for each saved occurrence, linked to the system
            // component found by the lookup.
            foreach (var occurrence in importResult.AffectedItems)
            {
                articleClassificationService.CreateComponentFromOccurence(occurrence, parseResult.ComponentClassificationId, parseResult.ComponentClassificationTypeId, parseResult.SystemComponentId);
            }
        }

        private void CreateSystem(ImportResult<Occurrence> importResult, ClassificationLookupResult parseResult)
        {
            foreach (var occurrence in importResult.AffectedItems)
            {
                // The last argument is true when the lookup found a location part. NoLocation is
                // inverted to give it.
                articleClassificationService.CreateSystemFromOccurrence(occurrence, parseResult.SystemClassificationEntryId, parseResult.SystemClassificationTypeId, parseResult.SystemClassificationName, parseResult.LocationClassificationEntryId, parseResult.LocationClassificationTypeId, !parseResult.NoLocation);
            }
        }

        /// <summary>
        /// This mirrors the component builder, using the system side of the lookup.
        /// SystemClassificationTypeId fills both ClassificationTypeId and
        /// SystemClassificationTypeId, and RunNo comes from SystemRunNumber.
        /// </summary>
        private SystemComponentOccurrenceByClassificationToSaveValidator CreateSystemComponentSaveValidator(ClassificationLookupResult parseResult, string articleName, bool shouldCreateArticles, DataRow dataRow)
        {
            var classificationEntry = new ClassificationEntry
            {
                Id = parseResult.SystemClassificationEntryId,
                ClassificationType = new ClassificationType()
                {
                    Id = parseResult.SystemClassificationTypeId
                },
                Code = parseResult.SystemClassificationCode,
            };

            // Articles are suggested for the system classification and the row's article name.
            // This uses the system component suggestion service.
            var suggestedArticles = suggestionsServiceForSystemComponent.GetSuggestion(classificationEntry, articleName);

            var options = new ComponentOccurrenceOptions()
            {
                RunNo = parseResult.SystemRunNumber,
                ArticleName = articleName,
                CreateArticleIfNotFound = shouldCreateArticles,
                AllowedArticles = suggestedArticles,
                ClassificationTypeId = parseResult.SystemClassificationTypeId,
                ClassificationId = parseResult.SystemClassificationEntryId,
                LevelIdForNewItems = GetItemGroupForSystemComponentId(classificationEntry),
                SystemClassificationTypeId = parseResult.SystemClassificationTypeId
            };

            // Product options are filled here in the same way as for components.
            if (CheckForProduct(dataRow))
            {
                options.HasProduct = true;
                options.ProductName = GetValueFromRow(dataRow, productNameImportRowAttribute);
                options.ProductNumber = GetValueFromRow(dataRow, productNumberImportRowAttribute);
                options.ProductManufacturer = GetValueFromRow(dataRow, productManufacturerNameImportRowAttribute);
                options.ProductSupplier = GetValueFromRow(dataRow, productSupplierNameImportRowAttribute);
            }

            return new SystemComponentOccurrenceByClassificationToSaveValidator(options, articleClassificationService, productCreateService);
        }
    }
}
