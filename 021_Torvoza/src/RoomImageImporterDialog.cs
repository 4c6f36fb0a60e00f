/*
 * Imports image files from a chosen folder into the project's rooms. It collects files with the
 * listed image extensions and uses the base class's LoadRoomsMaps to build a lookup of rooms keyed
 * by the chosen identifier. Each file name, taken whole or split into parts by the split
 * character, is looked up there, and the image is attached to every matching room. Results and
 * errors go into one MsgLogger, which is shown at the end. EndDialog raises DialogClosingEvent
 * before the base dialog closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using Desktop.Common.Dialogs.Legacy;
using Vulcan;
using Vulcan.VO;

public partial class RoomImageImporterDialog : RoomImporterDialog, IVulcanDialog
{
    private EventHandler<int> eDialogClosingEvent;

    // As its siblings (ArticleImageImporterDialog, RoomDocumentImporterDialog): caption (010
    // RoomImportImagesCommand's title) and the two options of the image import.
    public RoomImageImporterDialog(IntPtr oOwner, Project oProject) : base(oOwner, oProject)
    {
        Caption = Languages.Language.GetLang("LANG_IMPORT_ROOM_IMAGES");
        base.Initialize(Languages.Language.GetLang("LANG_DELETE_EXISTING_IMAGES"), Languages.Language.GetLang("LANG_IMAGE_IMPORT_IMAGE_COMMENT"));
    }

    public override void DoActions()
    {
        MsgLogger oMsgLogger = new MsgLogger();
        // An empty split text means the whole file name, upper-cased but not trimmed, is used as
        // the lookup key.
        string[] oSplitAry = new string[] { (string)oGESplitChar.Control.TextValue };
        uint nI;
        string cItem;
        string  cFirst;
        List<Room> aItem;
        __Array aFiles = new __Array(new __Usual[0]);
        HashSet<int> deletedIds = new HashSet<int>();

        Library.Functions.ShowWaitCursor();
        this._GetFiles((string)this.oGEFolderButton.Value, this.oGEIncludeSubDirs.Value, ".JPG;.JPEG;.GIF;.BMP;.TIFF;.TIF;.PNG", aFiles);
        ProgressBarDialog oPB = this.ShowProgress(true, (int)VulcanRTFuncs.Functions.ALen(aFiles));

        // The room map is rebuilt on each run from the identifier option currently selected, with
        // upper-cased keys, which is why the name parts are upper-cased before lookup.
        this.LoadRoomsMaps();

        // The Vulcan array length is used as a 1-based bound, while __GetElement takes a 0-based
        // index, hence nI - 1.
        for (nI = 1; nI <= VulcanRTFuncs.Functions.ALen(aFiles); ++nI)
        {
            if (!lInProgress) break;    //Break out if cancel-button has been pressed.
            cItem = (string)aFiles.__GetElement((int)nI - 1);
            oPB.AdvanceAndProgress(cItem);
            string cFileNameWithoutExtension = Path.GetFileNameWithoutExtension(cItem);
            aItem = null;
            if (!string.IsNullOrEmpty(oSplitAry[0]))
            {
                // Every part is checked and a later match overwrites an earlier one. For example,
                // "R1_R2" split on "_" ends with R2's rooms when both keys exist.
                foreach (string cPart in cFileNameWithoutExtension.Split(oSplitAry, StringSplitOptions.RemoveEmptyEntries))
                {
                    cFirst = cPart.Trim().ToUpper();
                    if (this.oAllRooms.ContainsKey(cFirst))
                    {
                        aItem = oAllRooms[cFirst];
                    }
                }
            }
            else
            {
                cFirst = cFileNameWithoutExtension.ToUpper();
                if (this.oAllRooms.ContainsKey(cFirst))
                {
                    aItem = oAllRooms[cFirst];
                }
            }
            if (aItem != null)
            {
                foreach (Room oRoom in aItem)
                {
                    // Marked rooms are reported and skipped, but the other rooms sharing the same
                    // key still receive the image.
                    if (oRoom.IsMarked)
                    {
                        oMsgLogger.LogErrNoRow(oRoom.RoomFunctionNumber + ": " + Languages.Language.GetLang("LANG_ROOM_IS_DEACTIVATED") + " (" + cItem + ")");
                        continue;
                    }
                    if (this.oGEDeleteExisting.Value == true)
                    {
                        // deletedIds makes sure old images are deleted only once per room in a
                        // run, so a second file for the same room does not remove the image the
                        // first file just inserted.
                        if (!deletedIds.Contains(oRoom.ID))
                        {
                            if (!oRoom.DeleteImages())
                            {
                                oMsgLogger.LogErrNoRow(Languages.Language.GetLang("LANG_ERROR_UNABLE_TO_DELETE_IMAGES_FROM_ROOM") + ": " +
                                    oRoom.RoomFunctionNumber);
                                // On a failed delete, the room is left out of deletedIds, so the
                                // next file matched to it tries the delete again; this file's
                                // image is not inserted.
                                continue;
                            }
                            deletedIds.Add(oRoom.ID);
                        }
                    }
                    DBItemPicture oImagePic = oRoom.NewImageObjectInFront;
                    oImagePic.Note = (string)oGEComment.Value;
                    if (!oImagePic.InsertImage(cItem, oImagePic._GetItemId(oRoom)))
                    {
                        oMsgLogger.LogErrNoRow(String.Format("{0}: {1}. {2}: {3}",
                            Languages.Language.GetLang("LANG_ERROR_LOADING_IMAGE_FILE"),
                            cItem,
                            Languages.Language.GetLang("LANG_ROOM"),
                            oRoom.RoomFunctionNumber));
                        continue;
                    }
                    // Counts one per inserted room image, so one file matching two rooms adds 2.
                    oMsgLogger.IncreaseAffectedRows(1);
                }
            }
            else
            {
                oMsgLogger.LogErrNoRow(Languages.Language.GetLang("LANG_ROOM_NOT_FOUND") + ". File: " + cItem);
            }
        }
        Library.Functions.ShowNormalCursor();
        this.HideProgress();
        oMsgLogger.ShowMessages(this, (string)this.Caption, Library.Functions.StringMerge(Languages.Language.GetLang("LANG_IMPORT_IMAGES_COUNT"), oMsgLogger.AffectedRows));
        // The dialog closes with result 1 only when nothing was logged as an error and at least
        // one image was inserted; otherwise it stays open.
        if (oMsgLogger.NoErrors == 0 && (oMsgLogger.AffectedRows > 0))
        {
            EndDialog(1);
        }
    }
	
    public override EventHandler<int> DialogClosingEvent 
	{
		get{EventHandler<int> result = eDialogClosingEvent;
		return result;}
	set{eDialogClosingEvent = value;}
	}
	
	
	//Method Focus
	public override void Focus()
	{
		this.SetFocus();
	}
	
	//Method GetHandle
	public override unsafe IntPtr GetHandle()
	{
		return (IntPtr)this.Handle();
	}
	
	//Method GetCaption
	public override string GetCaption()
	{
		return (string)this.Caption;
	}
	
	//Method EndDialog
	public override __Usual EndDialog(params __Usual[] p)
	{
		// Uses the first argument as the result, or the default __Usual when none is passed, and
		// casts it to int for the closing handlers.
		__Usual result, r = p != null && p.Length > 0 ? p[0] : default(__Usual);
		int nResult = (int)r;
		
		// Subscribers are notified before base.EndDialog actually closes the window.
		if (eDialogClosingEvent != null) // triggers form-closing-event
		{
		    eDialogClosingEvent(this, nResult);
		}
		result = base.EndDialog(r);
		return result;
	}


}
