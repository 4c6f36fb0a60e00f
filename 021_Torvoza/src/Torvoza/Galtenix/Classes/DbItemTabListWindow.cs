/*
 * Base list window for item tabs: it holds the current item in oItem and has a Load stub that
 * always reports failure.
 */
using Vo.ProjectLibrary;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Languages;

namespace Torvoza.Galtenix.Classes
{
    public class DbItemTabListWindow : DBRecordListWindow
    {
        public DbItemTabListWindow(params Vulcan.__Usual[] args) : base(args) { }

        protected DBItem oItem = null;

        public virtual bool Load(DBRecord oItem, bool lForceReload)
        {
            return false;
        }
    }
}
