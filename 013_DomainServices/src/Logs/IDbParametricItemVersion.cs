/*
 * Internal pairing of a DbParametricItem with its VersionInfo, the input the version row analyzer
 * works on.
 */
namespace Domain.Services.Logs
{
    using Domain;
    using Infrastructure.ORM;
    using global::System.Collections.Generic;

    internal interface IDbParametricItemVersion
    {
        VersionInfo Version { get; }

        DbParametricItem Item { get; }
    }
}
