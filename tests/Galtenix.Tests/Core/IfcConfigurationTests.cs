using System;
using System.IO;
using System.Linq;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Xunit;

namespace Galtenix.Tests.Core
{
    /// <summary>
    /// (The VO client's IFC attribute configurations, 061 Vo.Library.IfcConfiguration over the shipped domain
    /// schema, on the program's cSQLConnection to GALTENIX_TEST_PG): a configuration keeps its attributes through a
    /// rename (each attribute row moved with it), and a deleted one is no longer named.
    /// </summary>
    public class IfcConfigurationTests
    {
        [Fact]
        public void A_configuration_keeps_its_attributes_through_a_rename_and_is_gone_when_deleted()
        {
            var connection = SqlQueryTests.Connect();
            var schema = "t_" + Guid.NewGuid().ToString("N");
            Assert.True(CSQLQuery.ExecuteNoneQuery(connection, $"CREATE SCHEMA {schema}; SET search_path TO {schema};" + File.ReadAllText(Domain.DomainServiceKernel.SchemaFile())));
            try
            {
                var config = new IfcConfiguration("Rooms", connection);
                Assert.True(config.AddAttribute(new IfcConfigurationAttribute("LongName", "C", "LongName", true, "C", "IfcSpace")));
                Assert.False(config.AddAttribute(new IfcConfigurationAttribute("LongName", "C", "Name", true, "C", "IfcSpace")));
                Assert.True(config.Save(connection));

                Assert.True(config.Rename("Spaces", connection));
                Assert.Null(IfcConfiguration.GetConfiguration(connection, "Rooms"));
                Assert.Equal("LongName", IfcConfiguration.GetConfiguration(connection, "Spaces").GetAttribute("IfcSpace", "LongName").SelectStatement);

                Assert.True(IfcConfiguration.DeleteConfiguration("Spaces", connection));
                Assert.DoesNotContain(IfcConfiguration.GetConfigurationNames(connection), d => d.Equals("Spaces"));
            }
            finally
            {
                CSQLQuery.ExecuteNoneQuery(connection, $"DROP SCHEMA {schema} CASCADE");
                connection.Close();
            }
        }
    }
}
