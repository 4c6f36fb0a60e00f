/*
 * Carries one changed element through the sync pipeline, together with its label, attribute
 * configuration, Revit spatial elements and command data. The database item is loaded lazily from
 * ItemFunc, and the result is cached after the first load.
 */
using System;
using System.Collections.Generic;
using Domain;
using Infrastructure.ORM;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.Updater
{
    public class UpdatedElement<TDbITem> : IFetchDatabaseItems
        where TDbITem : IParametricItem, IPermissionCheck
    {
        private TDbITem item;
        private bool hasFetched;

        public string Label { get; set; }

        public IAttributeConfigurationExtended Config { get; set; }

        public TDbITem Item
        {
            get
            {
                // Reading Item triggers the fetch, so the first access can block on ItemFunc.
                this.FetchDbItem();
                return this.item;
            }
            set { this.item = value; }
        }

        public Func<TDbITem> ItemFunc { get; set; }

        public RevitSpatialElement SpatialElement { get; set; }

        public bool UpdateAllRelatedElements { get; set; }

        public IRevitCommandData CommandData { get; set; }

        public List<RevitSpatialElement> SpatialElements { get; } = new List<RevitSpatialElement>();

        public void FetchDbItem()
        {
            // An item assigned directly is never replaced. Once ItemFunc has been called, it is
            // not called again even if it returned null.
            if (this.hasFetched || this.item != null || this.ItemFunc == null)
                return;

            this.item = this.ItemFunc();
            this.hasFetched = true;
        }
    }
}
