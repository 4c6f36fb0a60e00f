/*
 * Options for a product selection dialog, adding a minimum permission level and an initial
 * selection.
 */
using System.Collections.Generic;
using Domain;

namespace Desktop.Common.CommonDialogs
{
    public sealed class SelectProductsOptions : CommonSelectionDialogOptions<Product>
    {
        public PermissionLevel MinimumPermission { get; set; }

        public IEnumerable<Product> DefaultSelection { get; set; }
    }
}
