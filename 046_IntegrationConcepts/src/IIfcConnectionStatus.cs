/*
 * Exposes a settable ConnectedToIfc flag and a settable WeakEvent named ConnectedToIfcChanged.
 */
using Infrastructure.Notification;

namespace Integration.Concepts
{
    public interface IIfcConnectionStatus
    {
        WeakEvent ConnectedToIfcChanged { get; set; }
        bool ConnectedToIfc { get; set; }
    }
}
