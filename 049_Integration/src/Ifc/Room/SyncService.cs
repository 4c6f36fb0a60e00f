/*
 * Runs a room sync over a prepared list of linked room pairs and reports one progress step per
 * pair. Every pair must be in the Linked state. The first pair in any other state stops the sync
 * with an ArgumentException, and the pairs before it stay synced.
 */
using Domain;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Desktop;
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts.Syncing;

namespace Integration.Ifc.Room
{
    public class SyncService
    {
        private readonly ISyncOptions syncOptions;
        private readonly List<LinkedItemBase<Concepts.ExternalDataSources.Rooms.IExternalRoom, Domain.Room>> dataToSync;
        private readonly Desktop.SyncManager<Concepts.ExternalDataSources.Rooms.IExternalRoom, Domain.Room> syncManager;

        public SyncService(ISyncOptions syncOptions, List<LinkedItemBase<Concepts.ExternalDataSources.Rooms.IExternalRoom, Domain.Room>> dataToSync, Desktop.SyncManager<Concepts.ExternalDataSources.Rooms.IExternalRoom, Domain.Room> syncManager)
        {        
            this.syncOptions = syncOptions;
            this.dataToSync = dataToSync;
            this.syncManager = syncManager;
        }

        public void Sync(Infrastructure.IProgressNotifier progressNotifier)
        {
            // Progress starts with the full count. Step runs before the state check, so a failing
            // pair has already been counted.
            progressNotifier.StartProgress(dataToSync.Count);

            foreach (var dataLink in dataToSync)
            {
                progressNotifier.Step();
                //for now we do not support other state by intend
                if (dataLink.State != LinkedItemStates.Linked)
                {
                    // The message includes both the state and its label, so the rejected pair's
                    // state can be identified.
                    throw new ArgumentException(string.Format("Sync currently only supports linking of 1:1 matches. State:{0} - {1}", dataLink.State, dataLink.StateLabel));
                }              

                // The update direction comes from UpdateGaltenixFromIfc.
                syncManager.SyncItemData(dataLink.GaltenixItem, dataLink.ExternalElement, syncOptions.UpdateGaltenixFromIfc, false, false);
            }
        }
    }
}
