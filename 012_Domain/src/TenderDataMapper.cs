/*
 * Maps TenderData to the tender_data table by binding tender_id to TenderId, whose setter is
 * private.
 */
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Filter;
using Domain.DynGui;

namespace Domain
{
    public class TenderDataMapper : DynGuiDataMapper<TenderData>
    {
        public TenderDataMapper()
            : base("tender_data")
        {
            Value("tender_id").BindTo(x => x.TenderId);
        }
    }
}
