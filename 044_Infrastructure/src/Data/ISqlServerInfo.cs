/*
 * Exposes the database server's version as a System.Version.
 */
using System;

namespace Infrastructure.Data
{
    public interface ISqlServerInfo
    {
        Version ServerVersion { get; }
    }
}
