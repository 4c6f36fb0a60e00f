/*
 * Imports image files into room records by matching each file name to a room through the index
 * that the base dialog builds. Image files are collected from the chosen folder, a progress bar is
 * shown, and each name is looked up either whole or token by token when a split character is
 * given. For every matched room that is not marked, existing images can be deleted once per run
 * before the new image is inserted with the comment as its note. Failures are logged and counted
 * by a message logger, and the dialog closes itself only when there were no errors and at least
 * one image was inserted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.GUI;
using Vulcan.VO;
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.Language;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;

/// <summary>
/// The RoomImageImporterDialog class.
/// </summary>
public class RoomImageImporterDialog : RoomImporterDialog
{
    public override void DoActions()
    {
		this.Pointer = new Pointer(5);

        List<Room> aRooms = default(List<Room>);
        uint i, nCount;
        DBItemPicture oImage;
        Array aFiles;
        ProgressBarDialog oInsertingImagesProgressBar;
        MsgLogger oMsgLogger = new MsgLogger();
		// The split character is wrapped in an array because String.Split with StringSplitOptions
		// takes a string array.
		String[] cSplit = new String[]{(string)this.oGESplitChar.Control.TextValue};
		// This is to store rooms that has been cleared for existing images
		HashSet<int> roomsCleared = new HashSet<int>();
		aFiles = new Array(new Usual[0]);
		this._GetFiles((string)this.oGEFolderButton.Value, oGEIncludeSubDirs.Value, ".JPG;.JPEG;.GIF;.BMP;.TIFF;.TIF;.PNG", aFiles);
		nCount = Functions.ALen(aFiles);
		oInsertingImagesProgressBar = this.ShowProgress(true, (Int32)nCount);
		this.LoadRoomsMaps();
		for( i = 1 ; i <= nCount ; i++ )
		{
			// lInProgress turns false when the user stops the import, and the loop then ends,
			// leaving already inserted images in place.
			if (this.lInProgress == false)
				break;
			String sFile = (String)aFiles[(Int32)i - 1];
			oInsertingImagesProgressBar.AdvanceAndProgress(sFile);
			aRooms = default(List<Room>);

			// Find the room(s)
			String rName = Path.GetFileNameWithoutExtension(sFile);
			if (!String.IsNullOrEmpty(cSplit[0]))
			{
				// Each token is tried in turn and a later match overwrites an earlier one, so the
				// last matching token wins: with "_" as the split character, "A101_VIEW" matches
				// room A101 if only that token is a key.
				for (int f = -1; ++f < rName.Split(cSplit, StringSplitOptions.RemoveEmptyEntries).Length;)
				{
					String ch = rName.Split(cSplit, StringSplitOptions.RemoveEmptyEntries)[f].Trim().ToUpper();
					if (this.oAllRooms.ContainsKey(ch))
						aRooms = this.oAllRooms[ch];
				}
			}
			else
			{ // else try find the filename without split char
				String ch = rName.ToUpper();
				if (this.oAllRooms.ContainsKey(ch))
					aRooms = this.oAllRooms[ch];
			}

			if (Functions.Empty(__Usual.op_Implicit(aRooms)))
			{
				oMsgLogger.LogErrNoRow(Language.GetLang("LANG_ROOM_NOT_FOUND") + ". File: " + sFile);
				continue;
			}
			

			foreach (Room oRoom in aRooms)
			{
				if (oRoom.IsMarked)
				{
					oMsgLogger.LogErrNoRow(oRoom.RoomFunctionNumber + ": " + Language.GetLang("LANG_ROOM_IS_DEACTIVATED") + " (" + sFile + ")");
					continue;
				}
				else
				{

					// Delete existing images......?
					if (this.oGEDeleteExisting.Value == true)
					{
						if (!roomsCleared.Contains(oRoom.ID))
						{
							if (!oRoom.DeleteImages())
							{
								oMsgLogger.LogErrNoRow("Unable to delete images on room: " + oRoom.RoomFunctionNumber);
								// A room whose old images cannot be deleted gets no new image and
								// is not marked cleared, so the deletion is retried for the next
								// file naming it.
								continue;
							}
							roomsCleared.Add(oRoom.ID);
						}
					}

					oImage = oRoom.NewImageObjectInFront;
					oImage.Note = (string)this.oGEComment.Value;
					if (!oImage.InsertImage(sFile, oImage._GetItemId(oRoom)))
					{
						oMsgLogger.LogErrNoRow(Language.GetLang("LANG_ERROR_LOADING_IMAGE_FILE") + ": " + sFile + ". " + Language.GetLang("LANG_ROOM") + ": " + oRoom.RoomFunctionNumber);
						continue;
					}
					oMsgLogger.IncreaseAffectedRows(1);
				}
			}
		}
        this.Pointer = new Pointer(6);

        this.HideProgress();
        oMsgLogger.ShowMessages(this, this.Caption,
            Library.Functions.StringMerge(Language.GetLang("LANG_IMPORT_IMAGES_COUNT"),
                oMsgLogger.AffectedRows));
        // The dialog closes with result 1 only on a clean run that inserted something, so it stays
        // open after errors or when nothing was imported.
        if (oMsgLogger.NoErrors == 0 && oMsgLogger.AffectedRows > 0)
        {
            this.EndDialog(1);
        }
    }
}
