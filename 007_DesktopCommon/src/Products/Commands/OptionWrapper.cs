/*
 * Holds one choice for the assign-product dialog: its text, whether it is the cancel entry, and a
 * delegate that supplies the assignment method when called.
 */
namespace Desktop.Common.Products.Commands
{
    using Desktop.Common.Dialogs.Product;
    using System;

    public class OptionWrapper
    {
        public OptionWrapper(bool cancelled, string description, Func<IAssignProduct> getMethod)
        {
            Cancelled = cancelled;
            Description = description;
            GetMethod = getMethod;
        }

        public bool Cancelled { get; }
        public string Description { get; }
        public Func<IAssignProduct> GetMethod { get; }
    }
}
