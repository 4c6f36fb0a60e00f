/*
 * Installs the test kernel as the process-wide DI container, saves a room level through a
 * persister built with a null executer, and reads the row back from the test database; the
 * previous container is put back afterwards, even when an assertion fails.
 */
using Domain;
using Galtenix.Tests.Infrastructure;
using Xunit;

namespace Galtenix.Tests.Domain
{
    // The plug-ins and dialogs (the Revit room import) save with `new DbItemPersister<T>(null)`:
    // without an executer of its own the persister writes through the application container's.
    [Collection(ConfigureCollection.Name)]
    public sealed class DbItemPersisterTests : System.IDisposable
    {
        private readonly DomainServiceKernel services = new DomainServiceKernel();

        public void Dispose() => services.Dispose();

        [Fact]
        public void A_persister_made_without_an_executer_saves_through_the_applications_one()
        {
            // Kept so the finally block can reinstate it and later tests see the container they
            // had before.
            var previous = global::Infrastructure.DI.Container.Instance;
            try
            {
                global::Infrastructure.DI.Container.InitContainer(global::Infrastructure.Framework.Ninject.ContainerFactory.Create(services.Kernel));
                var level = new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" };

                Assert.True(new DbItemPersister<RoomLevel>(null).Save(level));

                Assert.False(level.IsNew);
                // Room levels are stored in room_function_structure, so finding the name there
                // shows the write reached this kernel's database.
                Assert.Equal("Building", services.Scalar($"SELECT name FROM room_function_structure WHERE id = {level.Id}"));
            }
            finally
            {
                global::Infrastructure.DI.Container.InitContainer(previous);
            }
        }
    }
}
