/*
 * Marks a view model that exposes a command to open a product.
 */
using System.Windows.Input;

namespace Desktop.Rooms.EquipmentList.Shared
{
    public interface ICanOpenProduct
    {
        ICommand OpenProductCommand { get; }
    }
}
