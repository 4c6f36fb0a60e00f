using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Frontend.Controls.WPF.BusyIndicators;
using Frontend.Infrastructure.Multithreading;
using Frontend.WPF.Multithreading;

namespace Torvoza.Galtenix.MVVM.Multithreading
{
	// 003's global Action class and this namespace's IView would capture these names.
	using Action = System.Action;
	using IView = Frontend.WPF.View.IView;

	/// <summary>
	/// The desktop's IAsyncHelper: the long action runs on a worker thread while the view is covered by a
	/// busy adorner (the text and colours last set); then, on the view's dispatcher, the adorner is
	/// removed and the refresh runs (also after a fault, which is reported).
	/// </summary>
	public class AsyncController : IAsyncHelper
	{
		private string adornerText = Languages.Language.GetLang("LANG_LOADING");
		private double overlayOpacity = 0.3;
		private SolidColorBrush textBackgroundColor = Brushes.White;

		public void Async(IView view, Action longStandingAction, Action uiRefreshAction)
		{
			var dispatcher = view?.Dispatcher ?? Dispatcher.CurrentDispatcher;
			var adorner = dispatcher.Invoke(() => ShowAdorner(view as UIElement));

			var task = Task.Run(longStandingAction);
			task.ContinueWith(t => t.ReportException(), TaskContinuationOptions.OnlyOnFaulted);
			task.ContinueWith(t => dispatcher.Invoke(() =>
			{
				RemoveAdorner(adorner);
				uiRefreshAction?.Invoke();
			})).ContinueWith(t => t.ReportException(), TaskContinuationOptions.OnlyOnFaulted);
		}

		public void SetAdornerText(string text)
		{
			adornerText = text;
		}

		public void SetAdornerColors(double overlayOpacity, SolidColorBrush textBackgroundColor)
		{
			this.overlayOpacity = overlayOpacity;
			this.textBackgroundColor = textBackgroundColor;
		}

		private AdornerContentPresenter ShowAdorner(UIElement element)
		{
			var layer = element == null ? null : AdornerLayer.GetAdornerLayer(element);
			if (layer == null)
				return null;

			var content = new Grid();
			content.Children.Add(new Rectangle { Fill = Brushes.Black, Opacity = overlayOpacity });
			content.Children.Add(new BusyIndicator(adornerText)
			{
				Background = textBackgroundColor,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center
			});
			var adorner = new AdornerContentPresenter(element, content);
			layer.Add(adorner);
			return adorner;
		}

		private static void RemoveAdorner(AdornerContentPresenter adorner)
		{
			if (adorner == null)
				return;
			AdornerLayer.GetAdornerLayer(adorner.AdornedElement)?.Remove(adorner);
		}
	}
}
