/*
 * Internal choice between showing the create-RDS view and the RDS view.
 */
namespace Desktop.Rooms.RDS.Panes
{
    internal enum ShowView
    {
        ShowCreateRDSView, ShowRDSView
    }
}
