/*
 * Menu entry for one attribute configuration, or a separator when built without one; invoking its
 * command raises ConfigurationSelectedChanged with the configuration and the current IsChecked
 * value.
 */
using System;
using System.Windows.Input;

using Frontend.Infrastructure.Commands;
using Infrastructure;
using Infrastructure.Notification;

using Integration.Concepts;

namespace Desktop.Ifc.AttributeConfigurations
{
	public class IfcConfigurationViewModel
	{
		private readonly IAttributeConfiguration configuration;

		/// <summary>
		/// In the separator form, Header, Command and ConfigurationSelectedChanged stay null, so
		/// callers skip separators before touching the event.
		/// </summary>
		public IfcConfigurationViewModel()
		{
			this.IsChecked = false;
			this.IsSeparator = true;
		}

		public IfcConfigurationViewModel(IAttributeConfiguration configuration, bool selected)
		{
			this.configuration = configuration;
			this.IsChecked = selected;
			this.IsSeparator = false;

			this.Header = this.configuration.Name;
			this.ConfigurationSelectedChanged = new WeakEvent<IAttributeConfiguration, Boolean>();
			this.Command = new DelegateCommand(this.OnConfigurationSelectedChanged);
		}

		public Boolean Enabled => true;

		public Boolean IsChecked { get; set; }
		public Boolean IsSeparator { get; }
		public String Header { get; }
		public ICommand Command { get; }
		public WeakEvent<IAttributeConfiguration, Boolean> ConfigurationSelectedChanged { get; set; }

		/// <summary>
		/// Reports IsChecked as it stands when the command runs, whether true or false.
		/// </summary>
		private void OnConfigurationSelectedChanged()
		{
			this.ConfigurationSelectedChanged.Fire(this.configuration, this.IsChecked);
		}
	}
}
