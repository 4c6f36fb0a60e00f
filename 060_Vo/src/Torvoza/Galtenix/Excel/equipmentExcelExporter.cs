/*
 * Base class for equipment Excel exports that merge three attribute sources: occurrence dyn-data
 * attributes built here, a room exporter passed in, and an article exporter created in the
 * constructor. PerformExport runs a fixed sequence with a progress step at most stages. It builds
 * attributes and specification params, creates columns, decides which dyn data is needed, and
 * creates the room and article temp tables, the optional dyn-flat tables and the subclass's
 * combined table. It then writes headers and data. Every failure path calls CleanUpAfterExport and
 * quits Excel before returning false. Subclasses supply the item attributes and the combined-table
 * and occurrence-dyn-data SQL.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;


using Torvoza.Galtenix.Classes;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Frontend.Controls.WPF.GridListView;
using Domain.DynGui;
using Vo.Library;
using Torvoza.Galtenix.Classes.Excel;
using System.Windows;

namespace Torvoza.Galtenix.Excel
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class EquipmentExcelExporter : ExcelExporter
	{
		/// <summary>
		/// Column names given to ConfigureExportAttributes as the default inclusion set. Subclasses
		/// can set it because it is protected.
		/// </summary>
		protected string[] DEFAULT_INCLUDED_COLUMNS;
		
		private WindowCache oDynDataCache;
		private __Array aDynDataAttributes;
		
		/// <summary>
		/// Ensures the dyn-data attributes are built, and the own item attributes configured, only
		/// once across repeated BuildExportAttributes calls.
		/// </summary>
		protected bool lDynDataAttributesBuilt ;
		private bool lDynDataRestriction ;
		/// <summary>
		/// Set by CheckIfIncludeDynData and reset in CleanUpAfterExport, so each export run
		/// re-evaluates it.
		/// </summary>
		protected bool lIncludeDynData ;
		protected OfferedArticleExcelExporter oArticleExporter;
		protected DynamicDataExcelExporter oRoomExporter;

		/// <summary>
		/// Ensures the merged attribute list is configured only on the first BuildExportAttributes
		/// call.
		/// </summary>
		private bool lExportAttributesConfigured ;

	    protected string cTablePrefix = "";
	    private string cDynDataGroupName = "";

		private string cQueryCreateFlatDynGUI = "";
		private string cQueryFillDynGuiFunc = "";

		
		/// <summary>
		/// Written by the subclass's CreateCombinedTempTable and read by PerformExport when it
		/// calls GetData.
		/// </summary>
		protected string cResultOrderClause="";

		/// <summary>
		/// The room exporter is shared with the caller, while the article exporter is created here
		/// with IgnoreSomeAttributes set. cTablePrefix is the prefix given to
		/// DynamicExportAttributeBuilder.
		/// </summary>
		public EquipmentExcelExporter( Torvoza.Galtenix.Classes.Project oProject, IExcelWrapper oExcel, WindowCache oDynDataCache, DynamicDataExcelExporter oRoomExporter ) : base(oProject, oExcel) 
		{
			this.oDynDataCache = oDynDataCache;
			lDynDataAttributesBuilt = false;
			oArticleExporter = new OfferedArticleExcelExporter(oProject, oExcel);
			oArticleExporter.IgnoreSomeAttributes = true;
			this.oRoomExporter = oRoomExporter;

			cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'article_field', 'i')";
			cQueryFillDynGuiFunc = "fill_flat_article_temp_table(id, ?, ?) ";
			cTablePrefix = "aod";
			cDynDataGroupName = Languages.Language.GetLang("LANG_OCCURRENCE_SPECIFICATION");
			cItemColumnModuleName = Languages.Language.GetLang("LANG_EQUIPMENT");
		}

		protected abstract override void BuildItemExportAttributes();

		protected virtual string TEMP_ARTICLE_DYN_DATA_TABLE
		{
			get
			{ 
				// Every temp-table name is its base name plus RandomSeed; for example, a seed of
				// 42 gives TmpFlatArticleDynTable42. Creation and the later joins read the same
				// property, so they agree as long as RandomSeed does not change in between.
				var cTempTableName = "TmpFlatArticleDynTable" + RandomSeed;
			 	return cTempTableName; 
			}
		}

		protected virtual string TEMP_ARTICLE_TABLE
		{
			get
			{ 
				var cTempTableName = "TmpArticleExcelTable" + RandomSeed;
			 	return cTempTableName; 
			}
		}

		
		protected virtual string TEMP_COMBINED_TABLE
		{
			get
			{ 
				var cTempTableName = "TmpToExcelTable" + RandomSeed;
			 	return cTempTableName; 
			}
		}

		protected virtual string TEMP_OCCURRENCE_DYN_DATA_TABLE
		{
			get
			{ 
				var cTempTableName = "TmpFlatOccurrenceDynTable" + RandomSeed;
			 	return cTempTableName; 
			}
		}

		/// <summary>
		/// Adds attributes in this order: base attributes, occurrence dyn-data attributes, room
		/// attributes, then article attributes. oDictionary is keyed by SelectName, and
		/// Dictionary.Add throws if a name is already present.
		/// </summary>
		public sealed override void FillExportAttributeCollectionAndDictionary(
				ObservableCollection<IGridAttributeDefinition> oCollection,
				Dictionary<string, ExportAttribute> oDictionary
			)
		{
			base.FillExportAttributeCollectionAndDictionary(oCollection, oDictionary);
			if ( !VulcanRTFuncs.Functions.Empty( this.aDynDataAttributes) )
			{
			 	var oTempDynDataAttributeCollection = new ObservableCollection<IGridAttributeDefinition>();

	        	// The loop counts from 1 while __GetElement takes a 0-based index, hence i - 1.
	        	for (int i=1;i<=this.aDynDataAttributes.Count;i++)
	        	{
					var oDynamicAttrib = (DynamicExportAttribute) __Usual.ToObject(this.aDynDataAttributes.__GetElement(i - 1));
					if (!VulcanRTFuncs.Functions.Empty(this.cDynDataGroupName))
			         { 
						oDynamicAttrib.GroupName = this.cDynDataGroupName + ": ";
			         }
					// The group label comes from the DynDataCache held in the group's Flag. With a
					// group name of Spec and a label of Electrical, the result is "Spec:
					// Electrical".
					oDynamicAttrib.GroupName += ((DynDataCache)(oDynamicAttrib.FieldCache.GroupElement.Group.Flag)).Label;
					oTempDynDataAttributeCollection.Add(oDynamicAttrib);
					oDictionary.Add(oDynamicAttrib.SelectName, oDynamicAttrib);
				}

				for (int i=0;i<oTempDynDataAttributeCollection.Count;i++)
				{
					oCollection.Add(oTempDynDataAttributeCollection[i]);
				}
			}

			this.oRoomExporter.FillExportAttributeCollectionAndDictionary(oCollection, oDictionary);

			this.oArticleExporter.FillExportAttributeCollectionAndDictionary(oCollection, oDictionary);
		}


		protected virtual string TEMP_ROOM_DYN_DATA_TABLE
		{
			get
			{ 
				var cTempTableName = "TmpFlatRoomDynTable" + RandomSeed;
			 	return cTempTableName; 
			}
		}

		protected virtual string TEMP_ROOM_TABLE
		{
			get
			{ 
				var cTempTableName = "TmpRoomExcelTable" + RandomSeed;
			 	return cTempTableName; 
			}
		}

		public sealed override bool PerformExport(ExportConfiguration oConfig, Integration.Concepts.IProgress oProgress)
		{
			this.oProgress= oProgress;

			ProgressInitialize(0,100,9);
			ProgressAdvance(Languages.Language.GetLang("LANG_GATHERING_DATA"));

			// Attributes and specification params must exist before CreateExportColumns and the
			// CheckIfIncludeDynData calls read them.
			BuildExportAttributes();
			oRoomExporter.BuildSpecificationParams(oConfig);
			oArticleExporter.BuildSpecificationParams(oConfig);
			ProgressAdvance(Languages.Language.GetLang("LANG_GATHERING_DATA"));

			base.CreateExportColumns(oConfig);
			
			CheckIfIncludeDynData();
			oRoomExporter.CheckIfIncludeDynData();
			oArticleExporter.CheckIfIncludeDynData();
			ProgressAdvance(Languages.Language.GetLang("LANG_GATHERING_DATA"));

			oRoomExporter.BuildItemTableQuery( TEMP_ROOM_TABLE, oConfig );
			oArticleExporter.BuildItemTableQuery( TEMP_ARTICLE_TABLE, oConfig );
			ProgressAdvance(Languages.Language.GetLang("LANG_GATHERING_DATA"));

			// The room table is created before the article table. Each CreateDynDataTable call
			// below takes the name of its item table, so the item tables must exist first.
			if (!oRoomExporter.CreateItemTable( TEMP_ROOM_TABLE ) )
			{
				CleanUpAfterExport();
				oExcel.Quit();
				return false;
			}
			ProgressAdvance(Languages.Language.GetLang("LANG_GATHERING_DATA"));

			if (!oArticleExporter.CreateItemTable( TEMP_ARTICLE_TABLE ) )
			{
				CleanUpAfterExport();
				oExcel.Quit();
				return false;
			}
			ProgressAdvance(Languages.Language.GetLang("LANG_GATHERING_DATA"));

			if (oRoomExporter.DynDataRestriction || oRoomExporter.IncludeDynData)
			{
				if (!oRoomExporter.CreateDynDataTable( TEMP_ROOM_TABLE, TEMP_ROOM_DYN_DATA_TABLE ))
				{
					CleanUpAfterExport();
					oExcel.Quit();
					return false;
				}
			}
			ProgressAdvance(Languages.Language.GetLang("LANG_GATHERING_DATA"));

			if (oArticleExporter.DynDataRestriction || oArticleExporter.IncludeDynData)
			{
				if (!oArticleExporter.CreateDynDataTable( TEMP_ARTICLE_TABLE, TEMP_ARTICLE_DYN_DATA_TABLE ))
				{
					CleanUpAfterExport();
					oExcel.Quit();
					return false;
				}
				// After creating the article dyn-flat table, it is filled by a database function
				// whose table name is embedded as a literal. A failure aborts the export.
				var oFlatTable = new SQLQuery(oProject.Connection, "SELECT fill_flat_offered_article_temp_table(NULL, '" + TEMP_ARTICLE_DYN_DATA_TABLE + "', TRUE)", null, false);
				if (!oFlatTable.Success)
				{
					oFlatTable.Close();
					CleanUpAfterExport();
					oExcel.Quit();
					return false;
				}
				else
				{
					oFlatTable.Close();
				}
			}
			ProgressAdvance(Languages.Language.GetLang("LANG_GATHERING_DATA"));

			// The occurrence dyn-data table is needed only when one of this exporter's own dyn
			// attributes is included.
			if (this.lIncludeDynData)
			{
				if (!this.CreateOccurrenceDynDataTable( TEMP_OCCURRENCE_DYN_DATA_TABLE ))
				{
					CleanUpAfterExport();
					oExcel.Quit();
					return false;
				}
			}
			ProgressAdvance(Languages.Language.GetLang("LANG_GATHERING_DATA"));

			// All table names are passed, including those of tables that were not created. The
			// subclass must reference each one only under the condition that created it.
			if ( !this.CreateCombinedTempTable( oConfig, TEMP_ROOM_TABLE, TEMP_ROOM_DYN_DATA_TABLE, TEMP_ARTICLE_TABLE, 
				TEMP_ARTICLE_DYN_DATA_TABLE, TEMP_OCCURRENCE_DYN_DATA_TABLE, TEMP_COMBINED_TABLE ))
			{
				CleanUpAfterExport();
				oExcel.Quit();
				return false;
			}
			ProgressAdvance(Languages.Language.GetLang("LANG_GATHERING_DATA"));

			if (oConfig.SkipWritingProjectHeaders)
			{
				oExcel.SetHeaderRowStart(1);
			}

			// nHeaders stays 1 when column headers are skipped; otherwise FillHeader's result is
			// used. Either way the value is passed to GetData.
			var nHeaders=1;
			if (!oConfig.SkipWritingColumnHeaders)
			{
				var oExportHeaderConfig = new ExportHeaderConfiguration();
				oExportHeaderConfig.AddAutoFilter = true;
				oExportHeaderConfig.Bold = true;
				oExportHeaderConfig.Italic = true;
				oExportHeaderConfig.WrapText = false;
				oExportHeaderConfig.BorderColorIndex = 1;
				oExportHeaderConfig.InteriorColorIndex = 2;
				oExportHeaderConfig.RowHeight = 26;
				nHeaders= FillHeader(oConfig,oExportHeaderConfig);
			}
			ProgressAdvance(Languages.Language.GetLang("LANG_GATHERING_DATA"));

			if ( !GetData( oConfig, TEMP_COMBINED_TABLE, cResultOrderClause, nHeaders ) )
			{
				CleanUpAfterExport();
				oExcel.Quit();
				return false;
			}
			
			// The success path also cleans up, but unlike the failure paths it does not quit
			// Excel.
			CleanUpAfterExport();
			return true;
		}

		/// <summary>
		/// The base attributes and both child exporters are rebuilt on every call. If either child
		/// cannot run, this exporter is marked as unable to run as well. The merged list of own,
		/// article and room attributes is configured only once.
		/// </summary>
		public sealed override void BuildExportAttributes()
		{
			base.BuildExportAttributes();

			if (!lDynDataAttributesBuilt)
			{
				this.BuildDynDataExportAttributes();
				lDynDataAttributesBuilt=true;
				ConfigureExportAttributes( aItemAttributes, DEFAULT_INCLUDED_COLUMNS ) ;
			}
			
			oRoomExporter.BuildExportAttributes();
			oArticleExporter.BuildExportAttributes();

			if (oRoomExporter.ExporterCanNotRun || oArticleExporter.ExporterCanNotRun )
			{
				base.lExporterCanNotRun = true;
			}
				
			if ( !this.lExportAttributesConfigured )
			{
				this.lExportAttributesConfigured = true;
				var aTempItemAttributes = global::Library.Functions.ArrayMerge(aItemAttributes, oArticleExporter.ItemAttributes);
				aTempItemAttributes = global::Library.Functions.ArrayMerge(aTempItemAttributes, oRoomExporter.ItemAttributes);
				ConfigureExportAttributes( aTempItemAttributes, DEFAULT_INCLUDED_COLUMNS ) ;
			}
		}
		
		private void BuildDynDataExportAttributes()
		{
			this.aDynDataAttributes= DynamicExportAttributeBuilder.Build(this.oDynDataCache, this.cTablePrefix );
		}

		/// <summary>
		/// Sets lIncludeDynData on the first included dyn attribute and never clears it. Only
		/// CleanUpAfterExport resets it.
		/// </summary>
		private void CheckIfIncludeDynData()
		{
			if (!VulcanRTFuncs.Functions.Empty(aDynDataAttributes))
			{
				for(var i=1; i<=aDynDataAttributes.Count; i++)
				{
					if (((DynamicExportAttribute) __Usual.ToObject(aDynDataAttributes.__GetElement(i - 1))).IsIncluded)
					{
						lIncludeDynData = true;
						break;
					}
				}
			}
		}

		protected abstract bool CreateCombinedTempTable(ExportConfiguration oConfig, string cRoomTmpTable, string cRoomDynFlatTable, string cArticleTmpTable, 
			string cArticleDynFlatTable, string cOccurrenceDynFlatTable, string cTmpDataToExcelTable);

		protected abstract bool CreateOccurrenceDynDataTable(string cTmpOccurrenceDynDataTableName);

		/// <summary>
		/// Cleans up the child exporters first and then the base. Resetting the flag keeps the next
		/// export from reusing the previous decision.
		/// </summary>
		public sealed override void CleanUpAfterExport()
		{
			this.oRoomExporter.CleanUpAfterExport();
			this.oArticleExporter.CleanUpAfterExport();
			base.CleanUpAfterExport();
			lIncludeDynData = false;
		}
	}
}
