namespace Vo.ProjectLibrary
{
    using Torvoza.Galtenix.Classes;

    public class DBItemChooseDialogSearchListWindow : DBRecordListWindow2
    {
        public DBItemChooseDialogSearchListWindow(params Vulcan.__Usual[] args) : base(args) { }

        protected DBItemChooseDialogSearchWindow oWin;

        /// <summary>
        /// Opening a record in the search list forwards it to the owning search window's Add.
        /// </summary>
        public override void DoOpen(DBRecord oItem)
        {
            this.oWin.Add(oItem);
        }
    }
}
