/*
 * Declares two provider interfaces for the selected system's details, the generic one with an
 * unused type parameter, and the flat SystemInformation record both return.
 */
using Integration.Components.Concepts;

namespace Galtenix.Components.UI.Views
{
    // ReSharper disable once UnusedTypeParameter
    public interface ISystemInformationProvider<out T>
    {
        SystemInformation GetSelectedSystemLinkInfo();
    }

    /// <summary>
    /// The same provider without the unused type parameter.
    /// </summary>
    public interface ISystemInformationProvider
    {
        SystemInformation GetSelectedSystemLinkInfo();
    }

    public class SystemInformation
    {
        /// <summary>
        /// The view model compares this id with a newly selected system's id to decide whether to
        /// reload.
        /// </summary>
        public ModelledSystemId ModelledSystemUniqueId { get; set; }

        public string ModelledSystemName { get; set; }
        public string PlannedSystemName { get; set; }

        public bool IsSelected { get; set; }
        public bool IsLinked { get; set; }
    }
}
