/*
 * Empty subclass that fixes the shared configuration builder to Firm; every behaviour is
 * inherited.
 */
using System.Linq.Expressions;
using Domain;
namespace Integration.Concepts.Import.CompanyImporter
{
    public class CompanyConfigurationBuilder : ConfigurationBuilderBase<Firm>
    {
    }
}
