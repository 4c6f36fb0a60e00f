/*
 * Code-behind whose constructor only loads the view's XAML markup.
 */
namespace Desktop.Rooms.RDS.Panes
{
  public partial class ShowRoomRdsPaneView
  {
    public ShowRoomRdsPaneView()
    {
      InitializeComponent();
    }
  }
}
