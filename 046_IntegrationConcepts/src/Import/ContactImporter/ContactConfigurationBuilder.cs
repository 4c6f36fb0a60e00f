/*
 * Empty subclass that fixes the shared configuration builder to FirmContact; every behaviour is
 * inherited.
 */
using System.Linq.Expressions;
using Domain;
namespace Integration.Concepts.Import.ContactImporter
{
    public class ContactConfigurationBuilder : ConfigurationBuilderBase<FirmContact>
    {
    }
}
