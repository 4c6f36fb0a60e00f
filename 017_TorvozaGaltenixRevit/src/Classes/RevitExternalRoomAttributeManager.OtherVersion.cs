/*
 * Supplies the room category to the shared external attribute manager, so attribute definitions
 * and shared parameters are resolved against Revit rooms. The factory builds it from the active
 * add-in id.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitExternalRoomAttributeManager : RevitExternalAttributeManager
    {
        #region Factory

        public static new RevitExternalRoomAttributeManager Create(IRevitCommandData data)
        {
            return new RevitExternalRoomAttributeManager(data.ApplicationData.ActiveAddInId);
        }
        #endregion
        public RevitExternalRoomAttributeManager(AddInId activeAddinId):base(activeAddinId,1){}

        public override Category Category
        {
            get
            {
                BuiltInCategory category = BuiltInCategory.OST_Rooms;
                // Resolves the built-in rooms category through an extension method on
                // BuiltInCategory.
                return category.GetCategory(null);
            }
        }
    }
}
