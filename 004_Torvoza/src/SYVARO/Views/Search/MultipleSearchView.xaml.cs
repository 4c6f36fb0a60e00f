/*
 * Code-behind that only builds this search view's XAML-defined content and exposes it as an IView.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace SYVARO.Views.Search
{
   public partial class MultipleSearchView : IView
   {
      public MultipleSearchView()
      {
         this.InitializeComponent();
      }
   }
}
