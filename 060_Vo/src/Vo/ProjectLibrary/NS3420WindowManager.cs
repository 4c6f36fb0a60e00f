/*
 * Manages an NS3420 code section of a dialog, whose code, post number, text and subtext fields are
 * bound to record columns through the item container. The constructor stores the window, container
 * and project, and Draw then creates and places the fields, so every member that reads them except
 * NSCode needs Draw to have run first. ChooseNSCode opens the NS3420 picker on the project's
 * database path and copies the chosen item into the fields and into cVersion. cVersion is not
 * bound to any field, so only Save writes it to a record; ClearChooseNSCode resets it together
 * with the fields.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Language = Torvoza.Galtenix.Language.Language;

namespace Vo.ProjectLibrary
{
    public class NS3420WindowManager
    {
        protected GUIElementButton oNSCode;
        protected GUIElementNumeric oPostNo;
        protected GUIElementMultiLine oNSText;
        protected GUIElementMultiLine oNSSubText;
        /// <summary>
        /// Recreated on each ChooseNSCode call that gets past the path check.
        /// </summary>
        protected Library.NS3420Window oNSWin;
        /// <summary>
        /// Version of the last chosen code, kept here until Save copies it to a record.
        /// </summary>
        protected string cVersion;
        protected DialogWindow oWin;
        protected GUIElementDBItemContainer oContainer;
        protected Project oProject;

        [ClipperCallingConvention(new string[] { })]
        public virtual string ChooseNSCode(params __Usual[] a)
        {
            // Stays "" unless a confirmed pick yields an item, so callers can treat "" as nothing
            // chosen.
            string VoFunctionReturnValue = "";
            string cDBPath = oProject.VOAppData.NS3420Path;
            // Checked before the picker is built, so a missing path shows a message and opens no
            // window.
            if (Functions.Empty(cDBPath))
            {
                global::Library.Functions.ErrorMsgBox("NS3420", "Klarte ikke å lokalisere en NS3420 database. \r\nSørg for at du har NS database installert eller oppgi den \r\nkorrekte banen til databasen under menyen galteNix->Instillinger", oWin);
                return VoFunctionReturnValue;
            }

            // Any exception from the picker's constructor becomes a message box and an empty
            // result.
            try
            {
                oNSWin = new Library.NS3420Window(__Usual.op_Implicit(oWin), cDBPath);
            }

            catch (Exception)
            {
                global::Library.Functions.ErrorMsgBox("NS3420", "Klarte ikke å start NS3420 komponent.", oWin);
                return VoFunctionReturnValue;
            }


            // Preselects the code already in the button so the picker opens on it.
            if (!Functions.Empty(oNSCode.Control.TextValue))
                oNSWin.SetActiveCode((string)oNSCode.Control.TextValue);

            oNSWin.Show(3);
            // Only a Result of 1 is taken as a confirmed choice; anything else leaves the fields
            // unchanged.
            if (oNSWin.Result == 1)
            {
                Library.NS3420CodeItem oItem = oNSWin.oNS3420CodeItem;

                // An empty item after confirmation also leaves the fields and cVersion as they
                // were.
                if (!Functions.Empty(__Usual.op_Implicit(oItem)))
                {
                    oNSCode.Control.TextValue = oItem.NSCode;
                    oNSText.Value = oItem.NSText;
                    oNSSubText.Value = oItem.NSSubText;
                    cVersion = oItem.Version;

                    VoFunctionReturnValue = oItem.NSCode;
                }


            }

            return VoFunctionReturnValue;
        }


        public virtual string NSCode
        {
            get
            {
                // Guarded so it returns "" before Draw has created the button.
                return Functions.Empty(__Usual.op_Implicit(oNSCode)) ? "" : oNSCode.TextValue;
            }
        }


        [ClipperCallingConvention(new string[] { "oDialogWindow", "oDBItemContainer", "oProject" })]
        public NS3420WindowManager(params __Usual[] a)
        {
            // Arguments are positional, and any one not passed falls back to an empty usual.
            __Usual oDialogWindow = a != null && a.Length > 0 ? a[0] : default(__Usual);
            __Usual oDBItemContainer = a != null && a.Length > 1 ? a[1] : default(__Usual);
            __Usual oProject = a != null && a.Length > 2 ? a[2] : default(__Usual);
            // A new manager has no chosen version until ChooseNSCode or a caller sets one.
            cVersion = "";
            this.oWin = (DialogWindow)__Usual.ToObject(oDialogWindow);
            this.oContainer = (GUIElementDBItemContainer)__Usual.ToObject(oDBItemContainer);
            this.oProject = (Project)__Usual.ToObject(oProject);
        }


        [ClipperCallingConvention(new string[] { })]
        public virtual void ClearChooseNSCode(params __Usual[] a)
        {
            oNSCode.Control.TextValue = "";
            oNSText.Value = "";
            oNSSubText.Value = "";
            cVersion = "";
            // The post number resets to 0, not to an empty value.
            oPostNo.Value = 0;
        }


        [ClipperCallingConvention(new string[] { })]
        public virtual void Draw(params __Usual[] a)
        {
            DynamicGUIDrawer oContentBox = new DynamicGUIDrawer();

            // Each bind pairs a field property with a record column, so values move between the
            // field and the record through the container.
            oNSCode = (GUIElementButton)__Usual.ToObject(this.oContainer.bind(__Usual.op_Implicit(new GUIElementButton(__Usual.op_Implicit("ChooseNSCode"), 1)), new __Symbol("VALUE"), new __Symbol("NS3420CODE")));
            oPostNo = (GUIElementNumeric)__Usual.ToObject(this.oContainer.bind(__Usual.op_Implicit(new GUIElementNumeric(4, 0)), new __Symbol("VALUE"), new __Symbol("NS3420POSTNO")));
            oNSText = (GUIElementMultiLine)__Usual.ToObject(this.oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine(new __Array(400, 4), 2)), new __Symbol("TEXTVALUE"), new __Symbol("NS3420TEXT")));
            oNSSubText = (GUIElementMultiLine)__Usual.ToObject(this.oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine(new __Array(400, 4), 2)), new __Symbol("TEXTVALUE"), new __Symbol("NS3420SUBTEXT")));

            // The code label, button, post number label and field share one row; text and subtext
            // each get their own labelled row.
            oContentBox.Add(new __Array(__Usual.op_Implicit(new GUIElementFixedText(Language.GetLang("LANG_MIDAFEN_NS3420") + " - " + Language.GetLang("LANG_CODE"))), __Usual.op_Implicit(oNSCode), __Usual.op_Implicit(new GUIElementFixedText(Language.GetLang("LANG_NS_RUNNO"))), __Usual.op_Implicit(oPostNo)));
            oContentBox.Add(Language.GetLang("LANG_NS_TEXT"), __Usual.op_Implicit(oNSText));
            oContentBox.Add(Language.GetLang("LANG_NS_SUB_TEXT"), __Usual.op_Implicit(oNSSubText));

            // The box is placed at x 10 and y ten less than the canvas height.
            oContentBox.Draw(__Usual.op_Implicit(oWin), __Usual.op_Implicit(new Point(10, Functions.IVarGet(__Usual.ToObject(oWin.CanvasArea), "height") - 10)));

            // The main text can then only be filled by ChooseNSCode.
            oNSText.SetAlwaysReadOnly(true);
        }


        public virtual string FullNo
        {
            get
            {
                // For example code "AB1" and post number 12 give "AB1: 12".
                string cFullNo = (string)((oNSCode.TextValue + ": ") + Functions.AsString(oPostNo.Value));
                return cFullNo;
            }
        }



        public virtual string TruncText
        {
            get
            {
                // Text under 20 characters is returned whole; longer text keeps its first 17
                // characters plus "...", so a 25-character text becomes 20 characters.
                return (checked((uint)(((string)((GUIElementAbstractText)(oNSText)).Value).Length)) < 20u) ? (string)(((GUIElementAbstractText)(oNSText)).Value) : Functions.SubStr(((GUIElementAbstractText)(oNSText)).Value, 1, 17) + "...";
            }
        }



        public virtual void Save(DBRecord oItem)
        {
            // Only the version is written here, because the other fields reach the record through
            // their bindings; an empty record is skipped.
            if (!Functions.Empty(__Usual.op_Implicit(oItem)))
            {
                Functions.IVarPut(oItem, "NS3420VERSION", cVersion);
            }
        }



        public virtual void SetReadOnly(bool l)
        {
            if (l)
            {
                oNSCode.SetReadOnly(true);
                oNSSubText.SetReadOnly(true);
                oPostNo.SetReadOnly(true);
            }
            else
            {
                oNSCode.SetReadOnly(false);
                oNSSubText.SetReadOnly(false);
                oPostNo.SetReadOnly(false);
            }
            // The main text stays read-only whichever way l is set.
            oNSText.SetReadOnly(true);
        }


    }
}
