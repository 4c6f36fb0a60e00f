/*
 * Base for equipment wizards whose restriction options may belong to different exporters. Each
 * subclass passes two exporter types, and FixOptionExporterType assigns every option one of them,
 * or the order article exporter, by its label.
 */
using System;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public abstract class Equipment2ExcelWizard : DynamicGuiData2ExcelWizard
	{
		private ExporterType oEquipmentExporterType;
		private ExporterType oRoomExporterType;

		public Equipment2ExcelWizard(Window oParent, Project oProject, ReportViewWindow oReportWindow, ExporterType oEquipmentExporterType, ExporterType oRoomExporterType)
			: base(oParent, oProject, oReportWindow)
		{
			this.oEquipmentExporterType = oEquipmentExporterType;
			this.oRoomExporterType = oRoomExporterType;
		}

		/// <summary>
		/// Visits every export option through a 1-based counter with an index of i - 1. An empty
		/// list does nothing.
		/// </summary>
		protected override sealed void FixOptionExporterType()
		{
			for (var i = 1;
				i <=
				oConfig.ExportOptions.Count;
				i++)
			{
				ExportOption oOption = oConfig.ExportOptions[i - 1];

				// Set equipment group/equipment attributes to equipment excel exporter
				if (oOption.Label == "EquipmentList")
				{
					// EquipmentList options go to the first constructor type.
					oOption.ExporterType = oEquipmentExporterType;
				}
					// Set room related stuff to room excel exporter
				else if (oOption.Label == "ArchitectNo" ||
						 oOption.Label == "RoomFuncNo" ||
						 oOption.Label == "RoomLevel" ||
						 oOption.Label == "Zones")
				{
					// Room labels go to the second constructor type. In some subclasses that is an
					// article exporter type, such as RoomArticleExporter.
					oOption.ExporterType = oRoomExporterType;
				}
					// Set article related stuff to article excel exporter
				else if (oOption.Label == "ArticleFuncNo" ||
						 oOption.Label == "ArticleLevel" ||
						 oOption.Label == "BIMID" ||
						 oOption.Label == "BIP" ||
						 oOption.Label == "BudgetGroup" ||
						 oOption.Label == "NoSubArticles" ||
						 oOption.Label == "Responsibility" ||
						 oOption.Label == "Specification" ||
						 oOption.Label == "TenderGroup")
				{
					// Article labels always go to OrderArticleExporter, whichever subclass is
					// running.
					oOption.ExporterType = ExporterType.OrderArticleExporter;
				}
				else
				{
					// Any other label throws, and the exception propagates out of Generate. A new
					// option label must be added to one of these lists.
					throw new Exception("Unhandled equipment exporter option provided: '" + oOption.Label + "'");
				}
			}
		}
	}
}
