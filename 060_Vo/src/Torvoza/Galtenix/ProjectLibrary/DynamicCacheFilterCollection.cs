using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Library;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;

namespace Torvoza.Galtenix.ProjectLibrary
{
    /// <summary>
    /// The constructor ignores uFilters, so every collection starts empty and only AddFilter fills
    /// it.
    /// </summary>
    public class DynamicCacheFilterCollection : IDynamicCacheFilter
   {
      private List<IDynamicCacheFilter> oFilters;
      
      public virtual String ViewType
      {
         get
         {
            String value = string.Empty;
            return value;    
         }
      }

      public DynamicCacheFilterCollection(params __Usual[] uFilters)
      {
         this.oFilters = new List<IDynamicCacheFilter>();
      }

      public virtual void AddFilter(IDynamicCacheFilter oFilter)   
      {
         // Null filters are dropped silently rather than stored.
         if (oFilter == null)
         {
            return;
         }
         this.oFilters.Add(oFilter);
      }

      /// <summary>
      /// The filters stand one per view type of the selected items: a record is shown when any of
      /// them shows it.
      /// </summary>
      public virtual bool Include(DynDataCache oWC)
      {
         foreach (IDynamicCacheFilter oFilter in this.oFilters)
         {
            if (oFilter.Include(oWC))
            {
               return true;
            }
         }
         return false;
      }
   }
}
