/*
 * Describes a failed request: the domain object involved and the error text.
 */
using Domain;

namespace Infrastructure.Integration.Commands
{
    public interface ICommandRequestFailure
    {
        string DomainObjectDescription { get; }
        string ErrorDescription { get; }
    }
}
