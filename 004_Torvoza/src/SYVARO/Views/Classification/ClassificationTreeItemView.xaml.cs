/*
 * Code-behind that only builds the view's XAML-defined content and exposes it as an IView.
 */
using Frontend.WPF.View;

namespace SYVARO.Views.Classification
{
   public partial class ClassificationTreeItemView: IView
   {
      public ClassificationTreeItemView()
      {
         this.InitializeComponent();
      }
   }
}
