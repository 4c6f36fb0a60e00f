/*
 * Assembles an editable article export in memory. It has one sheet page starting at row 1, column
 * 1, and one data source targeting Article. Columns are resolved through the builder's property
 * mapper: first a number and a name column for each article group name in settings, then fixed
 * article fields, with price only when the user may see prices. The column definitions are copied
 * into the source, and the source, page and export are linked to each other before the export is
 * returned.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM.Property;
using Languages;
using Integration.Office.ExcelExport.ExcelColumns;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Reports.ExcelExport
{
	public class DefaultArticleExportBuilder
	{
		private readonly IItemPropertyMapperAttributeDescriptorBuilder<Article> builder;
		private readonly IArticlePropertyMapperSettings settings;
		private readonly IUserPermission userPermission;

		public DefaultArticleExportBuilder(IItemPropertyMapperAttributeDescriptorBuilder<Article> builder, IArticlePropertyMapperSettings settings, IUserPermission userPermission)
		{
			this.builder = builder;
			this.settings = settings;
			this.userPermission = userPermission;
		}

		public Domain.ExcelExport Build()
		{
			var export = new BuiltInExcelExport
			{
				Name = Language.GetLang("LANG_ARTICLES"),
				Description = Language.GetLang("LANG_EXPORT_OF_ARTICLE_DATA_TO_EXCEL_DESC_LIMIT")
			};

			var page = new ExcelExportPage
			{
				Export = export,
				Position = 1,
				IsEditable = true,
				StartingRow = 1,
				StartingColumn = 1,
				SheetName = Language.GetLang("LANG_SHEET")
			};

			var source = new ExcelExportDataSource
			{
				Page = page,
				IsEditable = true,
				TargetTypeName = NameToTypeMapping.GetNameForType<Article>(),
				Name = export.Name
			};

			var mapper = builder.PropertyMapper;

			var columns = new List<IExcelColumn>();

			// This is a 1-based index used only to form property ids; the group names themselves
			// are never read, only their count. For example, two names produce afs_1_no,
			// afs_1_name, afs_2_no and afs_2_name.
			var articleGroupCounter = 1;

			foreach (var property in settings.ArticleGroupNames)
			{
				columns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(mapper.GetPropertyRecursiveById($"afs_{articleGroupCounter}_no"))));
				columns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(mapper.GetPropertyRecursiveById($"afs_{articleGroupCounter}_name"))));
				articleGroupCounter++;
			}

			columns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(mapper.GetProperty(x => x.Number))));
			columns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(mapper.GetProperty(x => x.Name))));
			// Without price permission the column is left out entirely, so every later column
			// moves one position to the left.
			if (userPermission.CanSeePrice)
			{
				columns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(mapper.GetProperty(x => x.Price))));
			}
			columns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(mapper.GetProperty(x => x.Responsibility.Code))));
			columns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(mapper.GetProperty(x => x.BudgetGroup.Code))));
			columns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(mapper.GetProperty(x => x.Ase))));

			// Only the column definitions are kept; the ExcelColumn wrappers are discarded after
			// this line.
			source.Columns = columns.Select(x => x.Definition).ToArray();

			page.DataSources = new List<ExcelExportDataSource> { source };

			export.Pages = new List<ExcelExportPage> { page };

			return export;
		}
	}
}
