/*
 * Builds a Ninject kernel from ControlsNinjectModule and resolves a Holder whose constructor takes
 * an IInjectionFactory<Widget>. The tests check three things about the factory's Create: it passes
 * on the inherited parameters of the request that built the holder, explicit arguments override
 * them, and each call makes a new object. They also check that the interface under the
 * Infrastructure namespace resolves to a factory of the same kind.
 */
using Frontend.Controls.WPF.Configuration;
using Ninject;
using Ninject.Parameters;
using Xunit;

namespace Galtenix.Tests.Frontend
{
    // The injection factories that the plug-ins and desktop parts take in their constructors, as the
    // controls module (loaded by every container creator) binds them.
    public class InjectionFactoryTests
    {
        public class Widget
        {
            /// <summary>
            /// The default size 1 shows whenever no size argument reaches the constructor.
            /// </summary>
            public Widget(int size = 1)
            {
                Size = size;
            }

            public int Size { get; }
        }

        public class Holder
        {
            public Holder(global::Frontend.Infrastructure.IInjectionFactory<Widget> factory)
            {
                Factory = factory;
            }

            public global::Frontend.Infrastructure.IInjectionFactory<Widget> Factory { get; }
        }

        [Fact]
        public void Create_hands_on_the_inherited_parameters_and_explicit_ones_replace_them()
        {
            var kernel = new StandardKernel(new ControlsNinjectModule());

            // The third argument true marks the ConstructorArgument as inherited, so it flows on
            // to the requests the factory makes later.
            var holder = kernel.Get<Holder>(new ConstructorArgument("size", 7, true));

            Assert.Equal(7, holder.Factory.Create().Size);
            // The explicit size 2 replaces the inherited 7 for this call only.
            Assert.Equal(2, holder.Factory.Create(new ConstructorArgument("size", 2)).Size);
            Assert.NotSame(holder.Factory.Create(), holder.Factory.Create());
        }

        [Fact]
        public void The_infrastructure_name_resolves_to_the_same_factory()
        {
            var kernel = new StandardKernel(new ControlsNinjectModule());

            var factory = kernel.Get<global::Infrastructure.IInjectionFactory<Widget>>();

            Assert.IsAssignableFrom<global::Frontend.Infrastructure.IInjectionFactory<Widget>>(factory);
            // Resolved straight from the kernel there is no inherited argument, so the Widget gets
            // its default size of 1.
            Assert.Equal(1, factory.Create().Size);
        }
    }
}
