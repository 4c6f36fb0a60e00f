/*
 * Describes a request failure by the domain object concerned and the error.
 */
namespace Infrastructure.Integration.Commands
{
    public interface ICommandRequestFailure
    {
        string DomainObjectDescription { get; }
        string ErrorDescription { get; }
    }
}
