/*
 * Checks DelegateCommand's overloads. The action receives the Execute parameter. CanExecute
 * returns the predicate's answer, or true when there is none. The typed variant casts the
 * parameter.
 */
using System;
using Frontend.Infrastructure.Commands;
using Xunit;

namespace Galtenix.Tests.Frontend
{
    // The commands that the view models bind their buttons to (DelegateCommand).
    public class CommandTests
    {
        [Fact]
        public void Execute_passes_the_parameter_and_CanExecute_asks_the_predicate()
        {
            object received = null;
            var enabled = false;
            // The predicate sees the same parameter as CanExecute, so null is refused even while
            // enabled is true.
            var command = new DelegateCommand(o => received = o, o => enabled && o != null);

            Assert.False(command.CanExecute("x"));
            enabled = true;
            Assert.True(command.CanExecute("x"));
            Assert.False(command.CanExecute(null));

            command.Execute("x");
            Assert.Equal("x", received);
        }

        [Fact]
        public void Without_a_predicate_the_command_can_always_run()
        {
            var runs = 0;
            var command = new DelegateCommand(() => runs++);

            Assert.True(command.CanExecute(null));
            command.Execute(null);
            Assert.Equal(1, runs);
        }

        [Fact]
        public void Parameterless_delegates_and_anonymous_methods_pick_their_overloads()
        {
            var ok = false;
            // The parameterless predicate is asked again on each CanExecute call, so flipping ok
            // changes the answer without any event.
            var withFunc = new DelegateCommand(() => { }, () => ok);
            Assert.False(withFunc.CanExecute(null));
            ok = true;
            Assert.True(withFunc.CanExecute(null));

            object seen = "unset";
            // A delegate with no parameter list fits either overload. The test only requires that
            // Execute runs it, whatever the argument.
            var anonymous = new DelegateCommand(delegate { seen = null; });
            anonymous.Execute(1);
            Assert.Null(seen);
        }

        [Fact]
        public void RaiseCanExecuteChanged_notifies_the_listeners()
        {
            var command = new DelegateCommand(o => { });
            object sender = null;
            command.CanExecuteChanged += (s, e) => sender = s;

            command.RaiseCanExecuteChanged();

            Assert.Same(command, sender);
        }

        [Fact]
        public void Typed_command_casts_the_parameter_and_treats_null_as_default()
        {
            var values = new System.Collections.Generic.List<int>();
            var command = new DelegateCommand<int>(values.Add, v => v >= 0);

            // A null parameter becomes default(int), 0: it passes v >= 0 and is added as 0. A
            // string is cast, not converted, so "5" throws InvalidCastException.
            Assert.True(command.CanExecute(null));
            Assert.False(command.CanExecute(-1));
            command.Execute(5);
            command.Execute(null);

            Assert.Equal(new[] { 5, 0 }, values);
            Assert.Throws<InvalidCastException>(() => command.Execute("5"));
        }
    }
}
