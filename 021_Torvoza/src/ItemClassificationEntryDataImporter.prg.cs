/*
 * Collects classification entry rows for an item and writes them to article_classification in one
 * batched statement. Each entry contributes at most one INSERT, DELETE or UPDATE, with its
 * parameters appended in placeholder order, and entries with no flag set and no change add
 * nothing. Save runs a single query for the whole batch and logs a failure against the first
 * entry's item number.
 */
#pragma warning disable 1591

using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.Library;
[StructLayout(LayoutKind.Auto)]
public class ItemClassificationEntryDataImporter
{
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public ItemClassificationEntryDataImporter(params __Usual[] _args)
	{
		this.oEntryDataList = new System.Collections.Generic.List<ItemClassificationEntryData>();
	}
	
	public virtual void AddEntryData(ItemClassificationEntryData oEntryData)
	{
		this.oEntryDataList.Add(oEntryData);
	}
	
	public virtual void Save(Project oProject, MsgLoggerShowsMessagesBase oLogger)
	{
		SQLQuery sql;
		string cSql = "";
		__Array aSqlParams = new __Array(new __Usual[0]);
		if (!System.Linq.Enumerable.Any<ItemClassificationEntryData>(this.oEntryDataList))
		{
		}
		else
		{
			foreach (ItemClassificationEntryData oEntryData in this.oEntryDataList)
			{
				// The checks run in the order NewEntry, Deleted, HasChanged, and the first match
				// wins.
				if (oEntryData.NewEntry)
				{
					cSql += "INSERT INTO article_classification (article_id, classification_entry_id, classification_type_id) VALUES (?, ?, ?); ";
					// Parameters are appended in the same order as the placeholders in the text
					// just added; changing one without the other misaligns every later statement.
					// Example: one insert followed by one delete gives five parameters.
					VulcanRTFuncs.Functions.AAdd(aSqlParams, oEntryData.ArticleId);
					VulcanRTFuncs.Functions.AAdd(aSqlParams, oEntryData.ClassificationEntryId);
					VulcanRTFuncs.Functions.AAdd(aSqlParams, oEntryData.ClassificationTypeId);
				}
				else if (oEntryData.Deleted)
				{
					cSql += "DELETE FROM article_classification WHERE article_id = ? AND classification_type_id = ?; ";
					VulcanRTFuncs.Functions.AAdd(aSqlParams, oEntryData.ArticleId);
					VulcanRTFuncs.Functions.AAdd(aSqlParams, oEntryData.ClassificationTypeId);
				}
				else if (oEntryData.HasChanged)
				{
					cSql += "UPDATE article_classification SET classification_entry_id = ? WHERE article_id = ? AND classification_type_id = ?; ";
					// Here the entry id comes first, because SET precedes WHERE in the statement.
					VulcanRTFuncs.Functions.AAdd(aSqlParams, oEntryData.ClassificationEntryId);
					VulcanRTFuncs.Functions.AAdd(aSqlParams, oEntryData.ArticleId);
					VulcanRTFuncs.Functions.AAdd(aSqlParams, oEntryData.ClassificationTypeId);
				}
			}
			// No query runs when no entry is new, deleted or changed; on success the logger's
			// current row is marked affected.
			if (!VulcanRTFuncs.Functions.Empty(cSql))
			{
				sql = new SQLQuery(oProject.Connection, cSql, aSqlParams, false);
				if (!sql.Success)
				{
					oLogger.LogErr(string.Format(Languages.Language.GetLang("LANG_FAILED_TO_SAVE_ITEM_CLASSIFICATION_ENTRIES"), this.oEntryDataList[0].ItemNumber));
				}
				else
				{
					sql.Close();
					oLogger.CurrentRowAffected = true;
				}
			}
		}
	}
	
	private System.Collections.Generic.IList<ItemClassificationEntryData> oEntryDataList;
}
