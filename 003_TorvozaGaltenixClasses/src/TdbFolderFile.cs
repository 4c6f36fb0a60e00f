using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A Midafen document in a folder (tdb_folder_file_map.folder_id); the map row keeps the document name too.</summary>
	public class TdbFolderFile : TdbFileRecord
	{
		public TdbFolderFile(int nId, DBItem oFolder, Project oProject) : base(nId, oFolder, oProject, "tdb_folder_file_map", "folder_id")
		{
		}

		public override bool _InsertInFileMap(int nFileId)
		{
			var oQuery = new Vo.Library.SQLQuery(oProject.Connection, "INSERT INTO tdb_folder_file_map (fileid, document_name, folder_id) VALUES (?,(select document_name from tdb_file where fileid=?),?)",
				new __Array(nFileId, nFileId, oItem.ID), false);
			bool lSuccess = oQuery.Success;
			oQuery.Close();
			return lSuccess;
		}
	}
}
