/*
 * Contract that sets a System as primary for an Occurrence, returning a bool.
 */
namespace Domain.Services.Components
{
    public interface IPrimarySystemService
    {
        bool SetPrimarySystem(Occurrence occurrence, System system);
    }
}
