/*
 * Subclass of ProjectWindow that accepts the same constructor arguments and replaces the listed
 * window operations with empty bodies. The methods that return a value give back NIL or false.
 * Code holding one of these objects can call progress, message, focus and open-window methods
 * without any window being shown.
 */
using Domain;
using Torvoza.Galtenix.Classes;
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Library;
using ListBox = Vulcan.VO.ListBox;
using HWND = System.IntPtr;

namespace Torvoza.Galtenix.VO.Classes
{
    public class ProjectWindowProxy : ProjectWindow
    {
        public ProjectWindowProxy(params Vulcan.__Usual[] args) : base(args) { }

        public override void AddProgLine(string message) { }
        [ClipperCallingConvention(new string[] { })]
        public override Vulcan.__Usual Show(params Vulcan.__Usual[] a)
        {
            return Vulcan.__Usual._NIL;
        }
        public override void AddProgMsg(string message) { }
        public override void OpenRoomEquipmentWindow(Torvoza.Galtenix.Classes.Room oRoom, Domain.EquipmentListType oEquipmentListType) { }
        public override void OpenRoomEquipmentWindow(Torvoza.Galtenix.Classes.Room oRoom, Domain.EquipmentListType oEquipmentListType, int int1, int int2) { }
        public override void OpenRoomEquipmentWindow(Torvoza.Galtenix.Classes.Room oRoom, Domain.EquipmentListType oEquipmentListType, Torvoza.Galtenix.Classes.Article oArticle)  { }
        public override void OpenArticleWindow(Torvoza.Galtenix.Classes.Article oArticle) { }
        /// <summary>
        /// Always false, so a caller sees that no IFC file was opened.
        /// </summary>
        public override bool OpenIfcFile() { return false; }
        public override void OpenRFPWindow(Torvoza.Galtenix.Classes.AbstractRoom oAbstractRoom) { }
        public override void OpenFunctionProgram(Torvoza.Galtenix.Classes.AbstractRoomLevel oAbstractRoomLevel) { }
        public override void RefreshSettings() { }
        public override void OnEdmConnectionDown(string s) { }
        [ClipperCallingConvention(new string[] { })]
        public override Vulcan.__Usual SetFocus(params Vulcan.__Usual[] a)
        {
            return Vulcan.__Usual._NIL;
        }
    }
}
