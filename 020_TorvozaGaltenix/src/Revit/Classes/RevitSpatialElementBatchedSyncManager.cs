/*
 * Sync manager for spatial elements whose saves run in the background.
 */
using System.Threading.Tasks;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Multithreading;
using Infrastructure.ORM;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes {
	public class RevitSpatialElementBatchedSyncManager<TSpatialDbItem> : RevitSpatialElementSyncManager<TSpatialDbItem>
		where TSpatialDbItem : IParametricItem, IPermissionCheck {
		public RevitSpatialElementBatchedSyncManager(IAttributeConfiguration config) : base(config, false) {
		}

		protected override bool Save(TSpatialDbItem item) {
			// Returns true at once without waiting, so the caller never sees the base result; a
			// failed save is reported only through the fault continuation.
			var saveTask = Task.Factory.StartNew(() => base.Save(item), TaskCreationOptions.LongRunning); // the long running flag makes sure this gets its own thread
			saveTask.ContinueWith(t => t.ReportException(), TaskContinuationOptions.OnlyOnFaulted);
			return true;
		}
	}
}
