/*
 * Adapts the generic Excel import view model to occurrences. It provides an occurrence save
 * validator, an occurrence-specific import session and its own view model for the occurrence
 * connections attribute group. It also lists the related-entity attributes used to load existing
 * occurrences and strips the standalone occurrence name row from the general group. After the base
 * has initialized, Initialize hands the import session to every connections group view model,
 * which is how those groups reach session state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Languages;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Frontend.Controls.WPF.Progress;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Concepts.Import;
using Integration.Concepts.Import.Validators;
using Integration.Office;
using Integration.Office.Import;
using Domain.Services.EquipmentLists;
using Integration.Concepts.Import.ArticleImporter;
using Infrastructure.Extensions;
using Integration.Concepts.Import.OccurrenceImporter;
using Frontend.WPF.Services;
using Infrastructure.Data;

namespace Desktop.Common.Occurrences.Import
{
	public class ImportOccurrenceFromExcelViewModel : ImportEntityFromExcelViewModelBase<Occurrence>
	{
		private readonly IItemCache itemCache;
        private readonly IEquipmentListService equipmentListService;
        private readonly IItemPropertyMapper<Occurrence> propertyMapper;

		public ImportOccurrenceFromExcelViewModel(IItemPropertyMapperFactory itemPropertyMapperFactory, IOpenFileDialogService openFileDialogService,
            IProgressDialogService progressDialogService, IMessageBoxService messageBoxService, IShowTextFileService showTextFileService,
            IImporterService<Occurrence> importerService, OccurrenceConfigurationBuilder configurationBuilder, IExcelAttributeProvider attributeProvider,
            Mediator scope, IItemCache itemCache, ICreateNewItemFactory createNewItemFactory, IEquipmentListService equipmentListService, ISqlExecuter sqlExecuter, IWrapperForExcel wrapperForExcel)
            : base(itemPropertyMapperFactory, openFileDialogService, progressDialogService, messageBoxService, showTextFileService, 
                  importerService, configurationBuilder, attributeProvider, scope: scope, 
                  createNewItemFactory: createNewItemFactory, sqlExecuter: sqlExecuter, wrapperForExcel: wrapperForExcel)
		{
            // The mapper is kept so GetAttributesToLoadEntitiesWith can build attribute
            // definitions for related entities.
            this.propertyMapper = itemPropertyMapperFactory.Get<Occurrence>();

			this.itemCache = itemCache;
            this.equipmentListService = equipmentListService;

            // Set on the base so that items are validated by OccurrenceToSaveValidator before
            // saving.
            base.ItemToSaveValidator = new OccurrenceToSaveValidator();
        }

        /// <summary>
        /// Two localized strings joined by a single space.
        /// </summary>
        public override string IdentificationOptionForEntityLabel => Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR") + " " + Language.GetLang("LANG_OCCURRENCE");

        public override void Initialize()
        {
            base.Initialize();

            // Runs after base.Initialize and uses an as-cast, so each group receives null if
            // ImportSession is not an OccurrenceImportSessionViewModel.
            RegularAttributesGroupVms
                .Where(group => group is OccurrenceConnectionsGroupViewModel)
                .Cast<OccurrenceConnectionsGroupViewModel>()
                .ForEach(group =>  group.ImportSession = ImportSession as OccurrenceImportSessionViewModel);
        }

        protected override ImportAttributesGroupViewModel CreateGroupViewModel(ImportAttributesGroup group)
		{
            // Connections groups get their own view model, with this view model as the import
            // context; every other group type falls back to the base implementation.
            if (group is OccurrenceConnectionsImportAttributesGroup)
            {
                return new OccurrenceConnectionsGroupViewModel(importContext: this, connectionsGroup: (OccurrenceConnectionsImportAttributesGroup)group);
            }

            return base.CreateGroupViewModel(group);
        }

        protected override IImportSession<Occurrence> CreateImportSession()
        {
            var importSession = new OccurrenceImportSession(itemCache, equipmentListService);

            // The session view model receives every EquipmentListType currently in the item cache,
            // alongside the domain session.
            return new OccurrenceImportSessionViewModel(importSession, itemCache.Items<EquipmentListType>());
        }

        protected override IEnumerable<AttributeDefinition> GetAttributesToLoadEntitiesWith()
		{
            var attributes = new List<AttributeDefinition>();

            // <----- related entities ----->
            attributes.Add(propertyMapper.GetRelatedMapper(o => o.Article).GetProperty(a => a.Number));
            // Existing occurrences are loaded with four related values: article number, room
            // function number, equipment list type name and equipment list category name.
            attributes.Add(propertyMapper.GetRelatedMapper(o => o.Room).GetProperty(r => r.RoomFunctionNumber));
            attributes.Add(propertyMapper.GetRelatedMapper(o => o.EquipmentListType).GetProperty(elt => elt.Name));
            attributes.Add(propertyMapper.GetRelatedMapper(o => o.EquipmentListCategory).GetProperty(elc => elc.Name));

            return attributes;
        }

        protected override IList<ImportAttributesGroup> OnCheckRegularAttributeGroups(IList<ImportAttributesGroup> regularAttributesGroups)
        {
            var generalName = Language.GetLang("LANG_GENERAL_MARKS");

            // The group is matched by its localized name. First throws InvalidOperationException
            // if no general group or no matching row exists.
            var generalGroup = regularAttributesGroups.First(group => group.Name == generalName);
            // Only a row holding exactly one attribute, occurrence_name, matches; rows that
            // combine that attribute with others are left in place.
            var occurrenceNameRow = generalGroup.Rows.First(row => row.Attributes.Count() == 1 &&
                                                   row.Attributes.First().AttributeDefinition.StringId == "occurrence_name");

            generalGroup.RemoveRow(occurrenceNameRow);

            // Returns the same list instance, with its general group changed in place.
            return regularAttributesGroups;
        }
    }
}
