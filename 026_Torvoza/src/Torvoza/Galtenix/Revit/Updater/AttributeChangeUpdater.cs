/*
 * Revit updater that turns element modifications into a single galteNix edit notification. Execute
 * passes the UpdaterData to NotifyEdit, which wraps each modified element by kind and fires
 * Edit.After on the mediator's IExternalItem channel with the whole batch. The updater id pairs
 * the add-in id with a fixed Guid, and it runs at FixedPostProcess priority.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Integration.Concepts.Model;
using Frontend.Infrastructure.Notification;
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using IExternalItem = Integration.Concepts.Model.IExternalItem;
using ElementType = Autodesk.Revit.DB.ElementType;

namespace Torvoza.Galtenix.Revit.Updater
{
    /// <summary>
    /// Triggers when the current document changes
    /// </summary>
    class AttributeChangeUpdater : IUpdater
    {
        private readonly Func<Mediator> mediatorFunc;
        /// <summary>
        /// Built once in the constructor; the constant Guid keeps the id the same across sessions.
        /// </summary>
        private UpdaterId updaterId;

        /// <summary>
        /// Guid for this updater
        /// </summary>
        private static readonly Guid UpdaterGuid = new Guid("E0E8B2C7-14CF-4516-ACB6-F30D01C2AE07");

        public AttributeChangeUpdater(AddInId addInId, Func<Mediator> mediatorFunc)
        {
            this.mediatorFunc = mediatorFunc;
            this.updaterId = new UpdaterId(addInId, UpdaterGuid);
        }

        /// <summary>
        /// Is called when an edit event occurs
        /// </summary>
        public void Execute(UpdaterData data)
        {
            NotifyEdit(data);
        }

        public UpdaterId GetUpdaterId()
        {
            return this.updaterId;
        }

        public ChangePriority GetChangePriority()
        {
            return Autodesk.Revit.DB.ChangePriority.FixedPostProcess;
        }

        public string GetUpdaterName()
        {
            return "Attribute Updater";
        }

        public string GetAdditionalInformation()
        {
            return "Updater that tracks changes for instances/families to galteNix";
        }

		private void NotifyEdit(UpdaterData updaterData)
		{
            List<IExternalItem> items = new List<IExternalItem>();
            // Checks run in order: categorised element types or materials, then spatial elements,
            // then instances that have a type. An element that matches none of these is left out.
            foreach (ElementId elementId in updaterData.GetModifiedElementIds())
            {
                var element = updaterData.GetDocument().GetElement(elementId);
                if (element is ElementType || element is Material)
                {
                    // An ElementType or Material with no category is not added here and falls
                    // through to the spatial and instance checks.
                    if (element.Category != null)
                    {
                        items.Add(new RevitElementType(element));
                        continue;
                    }
                }
                var spatialElement = element as SpatialElement;
                if (spatialElement != null)
                {
                    items.Add(new RevitSpatialElement(spatialElement));
                    continue;
                }
                if (element.HasElementType())
                {
                    items.Add(new RevitInstance(element));
                }
			}

            // The event fires only when at least one element was wrapped, so a batch with nothing
            // recognised sends no notification.
            if (items.Any())
            {
                this.mediatorFunc().For<IExternalItem>().Edit.After
    .Fire(items);
            }
		}
	}
}
