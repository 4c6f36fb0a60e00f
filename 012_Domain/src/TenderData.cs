/*
 * Dynamic data row for a tender, keyed by TenderId.
 */
using Domain.DynGui;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using System;
using Type = Infrastructure.AttributeType;

namespace Domain
{
    public class TenderData : DynGuiData
    {
        /// <summary>
        /// Set only through TenderDataMapper's tender_id binding.
        /// </summary>
        public int TenderId { get; private set; }
    }
}
