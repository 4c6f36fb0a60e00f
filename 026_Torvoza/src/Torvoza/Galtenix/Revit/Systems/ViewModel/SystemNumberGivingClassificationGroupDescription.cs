/*
 * Groups database systems in a collection view by their entry in the project's system
 * classification. The constructor finds, in the project cache, the classification type flagged as
 * system, number-giving and item classification. It then resolves the code and name attributes of
 * the related entry, and GroupNameFromItem reads those from each system to build a "code - name"
 * group label. Items that are not systems, systems without a code, and projects without such a
 * classification fall under the localized not-classified label.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Domain;
using Frontend.Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using Torvoza.Galtenix.Classes;

using DomainSystem = Domain.System;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
	using Language = Languages.Language;
	public class SystemNumberGivingClassificationGroupDescription : GroupDescription
	{
		#region Private fields

		private readonly AttributeDefinition codeDefinition;
		private readonly AttributeDefinition nameDefinition;

		private readonly string langNotClassified = Language.GetLang("LANG_NOT_CLASSIFIED");

		#endregion

		#region Constructors

		public SystemNumberGivingClassificationGroupDescription()
		{
			// Takes the first classification type with all three flags set. If there is none, both
			// definitions stay null and every item is reported as not classified.
			var systemClassification = ProjectBase.CurrentInstance.Cache.Items<ClassificationType>().FirstOrDefault(t => t.IsSystemClassification && t.IsNumberGiving && t.IsItemClassification);

			if (systemClassification != null)
			{
				var systemItemPropertyMapper = LegacyItemPropertyMapperFactory.Create<DomainSystem>();
				// The related mapper is keyed by the classification's Id, so its Code and Name
				// definitions read the entry a system holds in that classification.
				var extraMapper = systemItemPropertyMapper.GetExtraRelatedMapper<ClassificationEntry>(systemClassification.Id);

				codeDefinition = extraMapper.GetProperty(x => x.Code);
				nameDefinition = extraMapper.GetProperty(x => x.Name);
			}
		}

		#endregion

		public override object GroupNameFromItem(object item, int level, CultureInfo culture)
		{
			var systemItem = item as DomainSystem;

			if (systemItem != null && codeDefinition != null)
			{
				var code = (string) systemItem.GetValue(codeDefinition);
				if (!String.IsNullOrEmpty(code))
				{
					// Code "21" with name "Heating" gives the group "21 - Heating".
					return String.Format("{0} - {1}", 
					                     code,
					                     systemItem.GetValue(nameDefinition));
				}

				// A system whose code is null or empty goes to the not-classified group.
				return langNotClassified;
			}

			// Also reached for non-system items and when no matching classification was found.
			return langNotClassified;
		}
	}
}
