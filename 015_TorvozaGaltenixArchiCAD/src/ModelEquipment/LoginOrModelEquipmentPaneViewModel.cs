using System.Windows.Controls;
using AddIns.Frontend.WPF.Panel;
using Frontend.Infrastructure;
using Frontend.WPF.PropertyChanged;
using Torvoza.Galtenix.ArchiCAD.Dialogs;

namespace Torvoza.Galtenix.ArchiCAD.ModelEquipment
{
	/// <summary>
	/// The view model for login or model equipment pane
	/// </summary>
	public class LoginOrModelEquipmentPaneViewModel : PropertyChangedImpl
	{
		private readonly ILoginProvider loginProvider;
		private bool isLoggedIn;
		private UserControl loggedInContent;
		private readonly IInjectionFactory<ModelEquipmentPaneFactory> paneFactory;

		/// <summary>
		/// Initializes a new instance of the <see cref="LoginOrModelEquipmentPaneViewModel"/> class.
		/// </summary>
		/// <param name="loginProvider">The login provider</param>
		/// <param name="paneFactory">A factory for creating instance of the model equipment pane.</param>
		public LoginOrModelEquipmentPaneViewModel(ILoginProvider loginProvider, IInjectionFactory<ModelEquipmentPaneFactory> paneFactory)
		{
			// The current login state is read before subscribing, so the pane starts in the
			// correct state.
			this.isLoggedIn = loginProvider.IsLoggedIn;
			this.loginProvider = loginProvider;
			this.paneFactory = paneFactory;
			// The subscription is never removed, so the login provider keeps this view model alive
			// for as long as the provider lives.
			this.loginProvider.LoginChanged += this.LoginProviderOnLoginChanged;
			// The event only reports later changes; when already logged in, the handler is called
			// directly so the equipment view is built at once.
			if (loginProvider.IsLoggedIn)
			{
				this.LoginProviderOnLoginChanged(this, new LoggedInChangedEventArgs(true));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether Is Logged In.
		/// </summary>
		/// <value>
		/// A value indicating whether Is Logged In.
		/// </value>
		public bool IsLoggedIn
		{
			get
			{
				return this.isLoggedIn;
			}

			set
			{
				this.isLoggedIn = value;
				this.Notify("IsLoggedIn");
			}
		}

		/// <summary>
		/// Gets the logged in content.
		/// </summary>
		/// <value>
		/// The logged in content.
		/// </value>
		public UserControl LoggedInContent
		{
			get
			{
				return this.loggedInContent;
			}

			private set
			{
				this.loggedInContent = value;
				this.Notify("LoggedInContent");
			}
		}

		/// <summary>
		/// Login provider LoginChanged event handler.
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="loggedInChangedEventArgs">Event args</param>
		private void LoginProviderOnLoginChanged(object sender, LoggedInChangedEventArgs loggedInChangedEventArgs)
		{
			// A new equipment pane and view are created on every login, and the content is
			// released on logout, so the pane is shown only after login.
			this.LoggedInContent = loggedInChangedEventArgs.IsLoggedIn ? this.paneFactory.Create().CreateView() : null;
			// Content is set before the flag, so anything reacting to IsLoggedIn already sees the
			// new content.
			this.IsLoggedIn = loggedInChangedEventArgs.IsLoggedIn;
		}
	}
}
