namespace Vo.ProjectLibrary
{
    using Torvoza.Galtenix.Classes;

    public class DBItemChooseDialogSearchListWindow : DBRecordListWindow2
    {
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
