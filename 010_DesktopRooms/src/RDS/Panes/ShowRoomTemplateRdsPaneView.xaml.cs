/*
 * Code-behind, marked as IView, whose constructor only loads its XAML.
 */
using Frontend.WPF.View;

namespace Desktop.Rooms.RDS.Panes
{
  public partial class ShowRoomTemplateRdsPaneView : IView
  {
    public ShowRoomTemplateRdsPaneView()
    {
      InitializeComponent();
    }
  }
}
