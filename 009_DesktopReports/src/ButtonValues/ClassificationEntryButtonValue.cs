/*
 * Holds a report button's classification selection in one of two forms: entry objects picked in a
 * dialog, or stored text. It derives a label and two report option values from that selection.
 * Each factory fills one form and nulls the other, and every getter checks the text form first.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.DynGui.GuiElements;
using Domain;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Reports.ButtonValues
{
	public class ClassificationEntryButtonValue : ButtonValue, IButtonMultiValue
	{
		public IEnumerable<ClassificationEntry> ClassificationEntries { get; private set; }

        public string ClassificationEntriesAsString { get; private set; }

        public string ClassificationTypeAsString { get; private set; }

        public override string Key { get; }

        public string SecondKey { get; }

		/// <summary>
		/// When type text is set, the label is the LANG_SELECTED string rather than a list of
		/// entries.
		/// </summary>
		public override string Label
		{
			get
			{
				if (!ClassificationTypeAsString.IsNullOrEmpty())
				{
					return Language.GetLang("LANG_SELECTED");
				}

				if (!ClassificationEntries.IsNullOrEmpty())
				{
					return string.Join(", ", ClassificationEntries.Select(r => r.CodeAndName));
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// The first option holds the type: the stored type text, or else the type Id of the first
		/// entry only.
		/// </summary>
		public override string ReportOptionValue
		{
			get
			{
				if (!ClassificationTypeAsString.IsNullOrEmpty())
				{
					return ClassificationTypeAsString;
				}

				if (!ClassificationEntries.IsNullOrEmpty())
				{
					return ClassificationEntries.First().ClassificationType.Id.ToString();
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// With no stored text, entry Ids are joined with commas and no spaces, so Ids 4 and 9 give
		/// "4,9". The setter stores text, which then wins over the objects.
		/// </summary>
		public string SecondReportOptionValue
		{
			get
			{
				if (!ClassificationEntriesAsString.IsNullOrEmpty())
				{
					return ClassificationEntriesAsString;
				}

				if (!ClassificationEntries.IsNullOrEmpty())
				{
					return string.Join(",", ClassificationEntries.Select(r => r.Id));
				}

				return string.Empty;
			}
			set => ClassificationEntriesAsString = value;
		}

		public override bool IsEmpty => ClassificationEntriesAsString.IsNullOrEmpty() && ClassificationEntries.IsNullOrEmpty();

		private ClassificationEntryButtonValue(
			string commandId,
			string key,
			string secondKey,
			IEnumerable<ClassificationEntry> classificationEntries,
			string classificationTypeAsString,
			string classificationEntriesAsString)
			: base(commandId)
		{
			this.Key = key;
			this.SecondKey = secondKey;
			this.ClassificationEntries = classificationEntries;
			this.ClassificationTypeAsString = classificationTypeAsString;
			this.ClassificationEntriesAsString = classificationEntriesAsString;
		}

		public static ClassificationEntryButtonValue FromDialogSelection(
			string commandId,
			string key,
			string secondKey,
			IEnumerable<ClassificationEntry> classificationEntries)
		{
			return new ClassificationEntryButtonValue(commandId, key, secondKey, classificationEntries, null, null);
		}

		public static ClassificationEntryButtonValue FromStringValues(
			string commandId,
			string key,
			string secondKey,
			string classificationTypeAsString,
			string classificationEntriesAsString)
		{
			return new ClassificationEntryButtonValue(commandId, key, secondKey, null, classificationTypeAsString, classificationEntriesAsString);
		}

		/// <summary>
		/// Keeps only the text. With the objects and type text cleared, Label and ReportOptionValue
		/// become empty, while SecondReportOptionValue returns the given text.
		/// </summary>
		public override void SetTextValue(string textValue)
		{
			this.ClassificationEntries = null;
			this.ClassificationTypeAsString = null;
			this.ClassificationEntriesAsString = textValue;
		}
    }
}
