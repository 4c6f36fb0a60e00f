using Domain.DynGui;

namespace Domain
{
    public interface IOrderPropertyMapperSettings
    {
        WindowCache OrderCache { get; }
    }

    public interface IAgreementPropertyMapperSettings
    {
        WindowCache AgreementCache { get; }
    }

    public interface IIndividualPropertyMapperSettings
    {
        /// <summary>
        /// The label of the alternative id, set by the "alt-id-custom" preference.
        /// </summary>
        string CustomLabel { get; }
    }
}
