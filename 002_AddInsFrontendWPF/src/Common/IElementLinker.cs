using Integration.Concepts.Model;

namespace AddIns.Frontend.WPF.Common
{
    /// <summary>
    ///     Interface that qualifies a class as a valid linker
    /// </summary>
    public interface IElementLinker
    {
        /// <summary>
        ///     Returns true if the item is selected and it makes sense to try to link the item
        /// </summary>
        bool CanLink(IExternalItem selection);

        /// <summary>
        /// Callers are expected to check CanLink for the same selection first.
        /// </summary>
        void Link(IExternalItem selection);
    }
}
