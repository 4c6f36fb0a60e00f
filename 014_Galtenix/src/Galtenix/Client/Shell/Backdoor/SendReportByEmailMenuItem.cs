/*
 * Pairs a menu label with a nullable flag; null is kept as a third state, separate from true and
 * false.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Galtenix.Client.Shell.Backdoor
{
    class SendReportByEmailMenuItem : INotifyPropertyChanged
    {
        public SendReportByEmailMenuItem(bool? registryValue, string label)
        {
            RegistryValue = registryValue;
            Label = label;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Both properties are get-only, so an item's values are fixed by its constructor.
        /// </summary>
        public bool? RegistryValue { get; }

        public string Label { get; }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
