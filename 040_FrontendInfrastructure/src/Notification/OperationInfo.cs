/*
 * Passed to Before handlers, which set Cancel to veto the operation.
 */
namespace Frontend.Infrastructure.Notification
{
   using System.ComponentModel;

   public class OperationInfo : CancelEventArgs
   {
   }
}
