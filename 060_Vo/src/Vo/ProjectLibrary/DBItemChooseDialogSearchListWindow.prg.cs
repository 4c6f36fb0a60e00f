namespace Vo.ProjectLibrary
{
    using Torvoza.Galtenix.Classes;

    public class DBItemChooseDialogSearchListWindow : DBRecordListWindow2
    {
        /// <summary>
        /// VO's Init(oWin): the list of a choose dialog's search tab, whose opened records go to that search window.
        /// </summary>
        public DBItemChooseDialogSearchListWindow(params Vulcan.__Usual[] args) : base(args)
        {
            this.oWin = args.Length > 0 ? Vulcan.__Usual.ToObject(args[0]) as DBItemChooseDialogSearchWindow : null;
        }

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
