/*
 * Base class for wizards whose export mixes equipment fields with fields of a parent record, such
 * as a room or template. Each subclass passes in the two exporter types to use. Once Generate has
 * built the export options, FixOptionExporterType retags each option by its label so that it
 * applies to the right record type.
 */
using System;
using Vulcan;
using Vulcan.Windows;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Excel { 
	using global::Torvoza.Galtenix.Classes;
	using global::Torvoza.Galtenix.Classes.Excel;
	using global::Torvoza.Galtenix.Common;
	using global::Torvoza.Galtenix.Domain;
	using global::Torvoza.Galtenix.Domain.Interfaces;
	using global::Torvoza.Galtenix.Language;
	using global::Torvoza.Galtenix.SecurityModule.DomainObjects.Galtenix30Users;
	using global::VulcanVOGUIClasses;

	
	public abstract class Equipment2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		ExporterType oEquipmentExporterType;
		
		ExporterType oRoomExporterType;
		
		public Equipment2ExcelWizard(Vulcan.VO.Window oParent, Project oProject, ReportViewWindow oReportWindow, ExporterType oEquipmentExporterType, ExporterType oRoomExporterType) : base(oParent, oProject, oReportWindow) 
		{
			this.oEquipmentExporterType = oEquipmentExporterType;
			this.oRoomExporterType = oRoomExporterType;
		}

		/// <summary>
		/// Labels fall into three groups: the equipment list gets the equipment type, room-style
		/// labels get the room type, and article-level labels always get ExporterType.Equipment.
		/// For example, in RoomEquipment2ExcelWizard a "Zones" option becomes Room. Any other label
		/// throws, so every new option label must be added here.
		/// </summary>
		protected sealed override void FixOptionExporterType() {
			for(int i = 1; i <= oConfig.ExportOptions.Count; i += 1) {
				var opt = oConfig.ExportOptions[i - 1];

				switch(opt.Label) {
					case "EquipmentList":
						opt.ExporterType = oEquipmentExporterType;
						break;
					case "ArchitectNo":
					case "RoomFuncNo":
					case "RoomLevel":
					case "Zones":
						opt.ExporterType = oRoomExporterType;
						break;
					case "ArticleFuncNo":
					case "ArticleLevel":
					case "BIMID":
					case "BIP":
					case "BudgetGroup":
					case "NoSubArticles":
					case "Responsibility":
					case "Specification":
					case "TenderGroup":
						opt.ExporterType = ExporterType.Equipment;
						break;
					default:
                        throw new Exception("Unhandled equipment exporter option provided: '" + opt.Label + "'");
				}
			}
		}
	}
}
