/*
 * Wraps one SettingsRow for data binding. It exposes the raw values, a boolean reading of each
 * value, and a background brush colored by the row's state. Refresh raises change notifications so
 * that bindings read the values again after the row changes in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Torvoza.Galtenix.Settings.Model;
using System.Windows.Media;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class SettingsRowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Colors by state: black unchanged, dark goldenrod edited, green new, dark red deleted.
        /// </summary>
        private IDictionary<SettingsRowState, Color> colorMap = new Dictionary<SettingsRowState, Color>() {
            { SettingsRowState.Default, Colors.Black },
            { SettingsRowState.Edited, Colors.DarkGoldenrod },
            { SettingsRowState.New, Colors.Green }, 
            { SettingsRowState.Deleted, Colors.DarkRed } };

        public SettingsRowViewModel(SettingsRow
             row)
        {
            Row = row;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public SettingsRow Row { get; private set; }

        public IEnumerable<string> Values
        {
            get
            {
                return Row.Values;
            }
        }

        public IEnumerable<bool> ValuesToBool
        {
            get
            {
                // A value is true only if it equals "true" ignoring case; null and anything else
                // are false, so "True" gives true and "1" gives false.
                return Row.Values.Select(x => x != null && x.ToLower() == "true").ToArray();
            }
        }

        public object StateBackground
        {
            get
            {
                // A new brush is built on every read from the current state.
                var color = colorMap[Row.State];

                return new SolidColorBrush(color);
            }
        }

        public void Refresh()
        {
            this.OnPropertyChanged("Values");
            this.OnPropertyChanged("StateBackground");
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local keeps the null check and the call on the same
            // delegate.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
