/*
 * Implements ProjectWindow with members that do nothing. Void methods return at once, Show and
 * SetFocus return NIL, and OpenIfcFile returns false. Code that needs a ProjectWindow can call
 * through it without any window appearing, messages being shown or other windows opening.
 */
namespace renraVo {
    
    
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    public class ProjectWindowProxy : ProjectWindow {
        
        /// <summary>
        /// Progress lines are discarded.
        /// </summary>
        public override void AddProgLine(string message) {
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public override Vulcan.__Usual Show(params Vulcan.__Usual[] a) {
            Vulcan.__Usual _temp;
            _temp = Vulcan.__Usual._NIL;
            return _temp;
        }
        
        public override void AddProgMsg(string message) {
        }
        
        /// <summary>
        /// All three overloads ignore the room, list type and any extra arguments.
        /// </summary>
        public override void OpenRoomEquipmentWindow(Torvoza.Galtenix.Classes.Room oRoom, Domain.EquipmentListType oEquipmentListType) {
        }
        
        public override void OpenRoomEquipmentWindow(Torvoza.Galtenix.Classes.Room oRoom, Domain.EquipmentListType oEquipmentListType, int int1, int int2) {
        }
        
        public override void OpenRoomEquipmentWindow(Torvoza.Galtenix.Classes.Room oRoom, Domain.EquipmentListType oEquipmentListType, Torvoza.Galtenix.Classes.Article oArticle) {
        }
        
        public override void OpenArticleWindow(Torvoza.Galtenix.Classes.Article oArticle) {
        }
        
        /// <summary>
        /// Declared virtual here rather than overriding, and it always reports false.
        /// </summary>
        public virtual bool OpenIfcFile() {
            bool _temp;
            _temp = false;
            return _temp;
        }
        
        public override void OpenRFPWindow(Torvoza.Galtenix.Classes.AbstractRoom oAbstractRoom) {
        }
        
        public override void OpenFunctionProgram(Torvoza.Galtenix.Classes.AbstractRoomLevel oAbstractRoomLevel) {
        }
        
        public override void RefreshSettings() {
        }
        
        /// <summary>
        /// Also a new virtual member. The connection-down message is ignored.
        /// </summary>
        public virtual void OnEdmConnectionDown(string s) {
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public override Vulcan.__Usual SetFocus(params Vulcan.__Usual[] a) {
            Vulcan.__Usual _temp;
            _temp = Vulcan.__Usual._NIL;
            return _temp;
        }
    }
}
