/*
 * Forwards Now and Today to the local system clock through IDateTimeProxy.
 */
using System;

namespace Infrastructure.StaticProxies
{
    class DateTimeProxy : IDateTimeProxy
    {
        public DateTime Now => DateTime.Now;
        public DateTime Today => DateTime.Today;
    }
}
