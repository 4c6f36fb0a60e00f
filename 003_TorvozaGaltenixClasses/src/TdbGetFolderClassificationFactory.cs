/*
 * Lists the project's component folders from tdb_file_folder, ordered by position and name. When
 * only documented folders are wanted, it keeps those for which the file lookup returns a row under
 * the inherited contract and system classification limits. Each row becomes a group folder whose
 * folder_id becomes the file-folder limit for deeper levels.
 */
using Vo.Library;
using VulcanRTFuncs;
using Array = Vulcan.__Array;

namespace Torvoza.Galtenix.Classes
{
	public class TdbGetFolderClassificationFactory : TdbGroupByFolderFactory
	{
		public TdbGetFolderClassificationFactory(Project oProject, Serial oSerial) : base(oProject, oSerial) { }

		#region Overridden methods
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void BuildQueryAndParams(params Vulcan.__Usual[] a)
		{
			cQuery = @"SELECT * FROM tdb_file_folder f WHERE project_id=? AND component_folder IS TRUE ";

			this.aExtraParams = new Array(oProject.Number);

			if (lLimitToOnlyDocumentedFolders)
			{
				// Relies on oCreateItemsForLI being set, which holds when called from
				// CreateItemsForLevelItem. Values follow placeholder order: project for WHERE,
				// then project, contract and system classification for the lookup.
				cQuery = cQuery + " AND EXISTS (SELECT * FROM tdb_get_file_records_from_meta(?, 'allFiles', '', f.folder_id, ?, ?)) ";
				Functions.AAdd(aExtraParams, oProject.Number);
				Functions.AAdd(aExtraParams, oCreateItemsForLI.LimitToContract);
				Functions.AAdd(aExtraParams, oCreateItemsForLI.LimitToSystemClassification);
			}

			cQuery = cQuery + " ORDER BY position, name ";
		}

		public override LevelItem Create (SQLQuery oQuery, Project oProject)
		{
			LevelItem oLevelItem;

			if (Functions.Empty(Vulcan.__Usual.op_Implicit(oQuery)))
			{
				oLevelItem = null;
			}
			else
			{
				TdbGroupByFolder oMetaDataItem;

				oMetaDataItem = new TdbGroupByFolder((int)oSerial.NextVal, oQuery.FieldGetByName("name"), oProject);
				((TdbGroupByFolder)oMetaDataItem).LimitToFileFolder = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("folder_id"));

				PostCreate(oMetaDataItem);

				oLevelItem = oMetaDataItem;
			}

			return oLevelItem;
		}
		#endregion
	}
}
