/*
 * Imports a folder of documents into rooms. RoomDocumentImporterDialogStarter.Start first checks
 * that the room manager has level names, and only then shows the dialog; its factory builds a
 * RoomDocumentImporterDialog for the stored project. DoActions matches each collected file's name,
 * or a part of it split at a chosen character, to a list of rooms. For each room it can delete the
 * existing files once, then replaces a file of the same name or uploads a new one, logging every
 * step. Closing raises DialogClosingEvent with the result code before the base dialog ends.
 */
using Desktop.Common.Dialogs.Legacy;
using Library;
using Torvoza.Galtenix.Classes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Window = Vulcan.VO.Window;
using static VulcanRTFuncs.Functions;
using static Library.Functions;
using Languages;

public class RoomDocumentImporterDialogStarter
{
    /// <summary>
    /// Set by Start and read by BuildWindow, so Start must run before the dialog service calls the
    /// factory.
    /// </summary>
    protected Torvoza.Galtenix.Classes.Project oProject;

    /// <summary>
    /// Factory handed to the dialog service; it ignores its parameters and builds the dialog from
    /// the project stored by Start.
    /// </summary>
    public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
    {
        return new RoomDocumentImporterDialog( oParentPointer, oProject );
    }
    public virtual void Start(Torvoza.Galtenix.Classes.Project oProject )
    {
        this.oProject = oProject;
        // With no level names the user only gets an information box, and no dialog is shown.
        if (Empty( IVarGet( oProject.RoomManager, "LevelNames" ) ))
        {
            InformationBox( Language.GetLang( "LANG_NO_LEVELS_DEFINED" ), Language.GetLang( "LANG_NO_LEVELS_DEFINED_TEXT" ) , null);
            return;
        }
        VulcanDialogService.ShowDialog(BuildWindow);
    }

};

public class RoomDocumentImporterDialog : RoomImporterDialog, IVulcanDialog
{
    /// <summary>
    /// Handler raised from EndDialog; the property setter replaces it rather than adding to it.
    /// </summary>
    event EventHandler<Int32> eDialogClosingEvent;
    /// <inheritdoc/>
    public override EventHandler<Int32> DialogClosingEvent
    {
        get
        {
            return eDialogClosingEvent;
        }
        set
        {
            this.eDialogClosingEvent = value;
        }
    }

    public override void Focus()
    {
        SetFocus();
    }

    public RoomDocumentImporterDialog(IntPtr oOwner, Torvoza.Galtenix.Classes.Project oProject) : base(oOwner, oProject)
    {
        this.Size = new Dimension(500, 280);
        this.oProject = oProject;
        this.Caption = Language.GetLang( "LANG_IMPORT_ROOM_DOCUMENTS" );
        base.Initialize( Language.GetLang( "LANG_DELETE_EXISTING_DOCUMENTS" ), Language.GetLang( "LANG_DESCRIPTION" ) );
    }

    public override unsafe System.IntPtr GetHandle()
    {
        return (System.IntPtr)Handle();
    }
    public override string GetCaption()
    {
        return (string)Caption;
    }

    [ClipperCallingConvention( new string[] { "nResult" } )]
    public override __Usual EndDialog( params __Usual[] a )
    {
        // The first argument is the result, or NIL when none is given; the closing handler gets it
        // cast to int before the base class closes the dialog.
        var nResult = (a != null && a.Length > 0 ? a[0] : __Usual._NIL);
        if (this.eDialogClosingEvent != null)
        {
            this.eDialogClosingEvent(this, (int)nResult);
        }
        return base.EndDialog( nResult );
    }

    public override void DoActions()
    {
        string cFilePath = "";
        string cComment = "";
        ShowWaitCursor();
        var oCleanedRooms = new List<Torvoza.Galtenix.Classes.Room>();
        var oLog = new MsgLogger();
        var aFilelist = new __Array();
        // Fills aFilelist with the paths found in the chosen folder, descending into subfolders
        // when that option is set.
        this._GetFiles( (string)oGEFolderButton.Value, oGEIncludeSubDirs.Value, "", aFilelist);
        // Wrapped in an array because String.Split with a string separator takes string[]; an
        // empty value makes the whole file name the room key.
        var aSplitter = new[] { (string)oGESplitChar.Control.TextValue };
        string cDescr = (string)oGEComment.Control.TextValue;
        bool lDelete = oGEDeleteExisting.Value;
        uint uLen = ALen( aFilelist );
        var oProg = ShowProgress( true, (int)uLen );
        LoadRoomsMaps();
        // Counts from 1 in the runtime's array style, hence the nI-1 index into the zero-based
        // indexer.
        for (var nI = 1; nI <= uLen; nI += 1)
        {
            // Ends the whole import as soon as lInProgress is false; files handled before that
            // stay imported.
            if (!lInProgress) break;
            List<Torvoza.Galtenix.Classes.Room> oRooms = null;
            cFilePath = (string)aFilelist[nI-1];
            oProg.AdvanceAndProgress( cFilePath );

            // The key is the upper-cased name without extension, e.g. C:\Docs\a_101.pdf becomes
            // A_101.
            cComment = Path.GetFileNameWithoutExtension( cFilePath ).ToUpper();
            if (aSplitter[0] != "")
            {
                // Every part is tried and a later match overwrites an earlier one, so with
                // separator _ and name A_101 the rooms of 101 win when both A and 101 are keys.
                for (var x = 0; x < cComment.Split( aSplitter, StringSplitOptions.RemoveEmptyEntries ).Length; x++)
                {
                    var part = cComment.Split( aSplitter, StringSplitOptions.RemoveEmptyEntries )[x];
                    if (oAllRooms.ContainsKey( part )) oRooms = oAllRooms[part];
                }
            }
            else
            {
                if (oAllRooms.ContainsKey( cComment )) oRooms = oAllRooms[cComment];
            }
            // A name that matches no room is logged as an error and the file is skipped.
            if (oRooms == null)
            {
                oLog.LogErrNoRow(cComment.ToString() + ": " + Language.GetLang("LANG_ROOM_NOT_FOUND") + ": " + cFilePath);
                continue;
            }
            // One key can map to several rooms, and each of them gets its own copy of the file.
            foreach (var room in oRooms)
            {
                __Array aFiles = room.GetFiles();
                FileRecord file;

                // oCleanedRooms keeps the deletion to once per room, so files uploaded earlier in
                // this run for the same room are not wiped by a later file.
                if (lDelete && !oCleanedRooms.Contains(room))
                {
                    oCleanedRooms.Add( room );
                    for (var z = 1; z <= ALen(aFiles); z++)
                    {
                        file = (FileRecord)__Usual.ToObject( aFiles[z-1] );
                        file.Delete();
                        oLog.LogInfo( room.RoomFunctionNumber + ": " + Language.GetLang( "LANG_DELETEDFILE" ) + " " + file.Name );
                    }
                    // Emptying the local list means the name search below finds nothing, and the
                    // file is uploaded as new.
                    aFiles = new __Array();
                }
                int dwPos = 0;
                // AScan gives the 1-based position of the first existing file with the same name,
                // or 0 when none matches.
                dwPos = (int)AScan( aFiles, new FileNameBlock( cFilePath ) );
                if (dwPos > 0)
                {
                    file = (FileRecord)__Usual.ToObject( aFiles[dwPos - 1] );
                    if (!file.ReplaceFile( cFilePath ))
                    {
                        oLog.LogErrNoRow("Error occurred, file not uploaded: " + cFilePath );
                        // A failed replace or upload skips the count and description for this room
                        // only; the other rooms still get the file.
                        continue;
                    }
                    oLog.LogInfo(room.RoomFunctionNumber + ": " + Language.GetLang("LANG_REPLACEDFILE") + " " + cFilePath);
                }
                else
                {
                    file = room.NewFile();
                    if (!file.UploadFile( cFilePath ))
                    {
                        oLog.LogErrNoRow("Error occurred, file not uploaded: " + cFilePath );
                        continue;
                    }
                    oLog.LogInfo( room.RoomFunctionNumber + ": " + Language.GetLang("LANG_UPLOADEDFILE") + " " + cFilePath);
                }
                // Counts per room, so one file sent to three rooms adds 3.
                oLog.IncreaseAffectedRows( 1 );

                // The description is set and saved only when the user entered one.
                if (!Empty( cDescr ))
                {
                    file.Description = cDescr;
                    file.Save();
                }
            }
        }
        ShowNormalCursor();
        HideProgress();
        oLog.ShowMessages(this, (string)Caption, StringMerge( Language.GetLang( "LANG_IMPORT_DOCUMENTS_COUNT" ), oLog.AffectedRows ) );
        EndDialog( 1 );
    }

    /// <summary>
    /// One-argument codeblock for AScan: it reads the Name of the record it is given and compares
    /// it with the file-name part of the path, e.g. Name report.pdf against C:\x\report.pdf.
    /// </summary>
    private sealed class FileNameBlock : Codeblock
    {
        private readonly string cFilePath;

        internal FileNameBlock( string cFilePath ) : base( 1 )
        {
            this.cFilePath = cFilePath;
        }

        public override __Usual Eval( params __Usual[] a )
        {
            var aFile = Codeblock._BlockArg( a, 0 );
            return (__Usual)StrEquals( (string)IVarGet( __Usual.ToObject( aFile ), "Name" ), Path.GetFileName( cFilePath ) );
        }
    }

}
