/*
 * Provides one process-wide INotifier that shows toast messages through the ToastNotifications
 * library. The implementation is built lazily on the first access of GlobalNotifier, so the
 * client's main window and dispatcher must exist by then. Toasts appear at the main window's
 * top-right corner, offset 10 pixels horizontally and 50 vertically. Each toast lasts three
 * seconds, and at most five are shown at once.
 */
using System;
using ToastNotifications;
using ToastNotifications.Lifetime;
using ToastNotifications.Messages;
using ToastNotifications.Position;

namespace Frontend.Infrastructure.Notification {

	public interface INotifier {
		void NotifyInformation(string text);
		void NotifyWarning(string text);
		void NotifySuccess(string text);
		void NotifyError(string text);
	}

	public sealed class ToastNotifier  {

		private static readonly Lazy<INotifier> LazyInstance = new Lazy<INotifier>(() => new NotifierImpl());

		private sealed class NotifierImpl : INotifier {
			private readonly Notifier notifier;

			public NotifierImpl() {
				this.notifier = new Notifier(cfg =>
				{
					cfg.PositionProvider = new WindowPositionProvider(
						parentWindow: GaltenixClient.Current.MainWindow,
						corner: Corner.TopRight,
						offsetX: 10,
						offsetY: 50);

					cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(
						notificationLifetime: TimeSpan.FromSeconds(3),
						maximumNotificationCount: MaximumNotificationCount.FromCount(5));

					cfg.Dispatcher = GaltenixClient.Current.Dispatcher;
				});
			}

			public void NotifyInformation(string text) =>
				notifier.ShowInformation(text);

			public void NotifyWarning(string text) =>
				notifier.ShowWarning(text);

			public void NotifySuccess(string text) =>
				notifier.ShowSuccess(text);

			public void NotifyError(string text) =>
				notifier.ShowError(text);
		}

		/// <summary>
		/// Instances carry no state; all use goes through the static GlobalNotifier.
		/// </summary>
		public ToastNotifier() { }

		public static INotifier GlobalNotifier => LazyInstance.Value;

	}
}
