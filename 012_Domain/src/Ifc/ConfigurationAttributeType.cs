using System.ComponentModel.DataAnnotations;

namespace Domain.Ifc
{
    /// <summary>
    /// This enum is NOT used for persistence purposes. It`s just an informational attribute only
    /// </summary>
    public enum ConfigurationAttributeType
    {
        Unknown,
        /// <summary>
        /// Display names are for information only; Unknown has none.
        /// </summary>
        [Display(Name = "instance")]
        Instance,
        [Display(Name = "type")]
        Type,
    }
}
