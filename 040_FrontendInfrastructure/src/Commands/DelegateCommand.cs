using System;
using System.Collections.Generic;
using System.Linq;

namespace Frontend.Infrastructure.Commands
{
    /// <summary>
    /// A command that runs the given delegates. Without a canExecute delegate it can always run.
    /// </summary>
    public class DelegateCommand : CommandBase
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;
        private readonly List<Predicate<object>> conditions = new List<Predicate<object>>();

        public DelegateCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public DelegateCommand(Action execute, Func<bool> canExecute = null)
            : this(WithoutParameter(execute), canExecute == null ? (Predicate<object>)null : o => canExecute())
        {
        }

        public DelegateCommand(Action execute, Predicate<object> canExecute)
            : this(WithoutParameter(execute), canExecute)
        {
        }

        /// <summary>
        /// A command that runs the action, whatever its parameter, and can always run.
        /// </summary>
        public static DelegateCommand Create(Action execute) => new DelegateCommand(execute);

        public override bool CanExecute(object parameter) => (canExecute == null || canExecute(parameter)) && conditions.All(c => c(parameter));

        /// <summary>
        /// A further condition the command runs under, besides the one it was made with (026's
        /// equipment list keeps its bulk commands off while linking); all must hold.
        /// </summary>
        public void AddCondition(Predicate<object> condition) => conditions.Add(condition);

        public override void Execute(object parameter) => execute(parameter);

        private static Action<object> WithoutParameter(Action execute)
        {
            if (execute == null) throw new ArgumentNullException(nameof(execute));
            return o => execute();
        }
    }

    /// <summary>
    /// A command whose parameter is of type T.
    /// </summary>
    public class DelegateCommand<T> : CommandBase
    {
        private readonly Action<T> execute;
        private readonly Predicate<T> canExecute;

        public DelegateCommand(Action<T> execute, Predicate<T> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public override bool CanExecute(object parameter) => canExecute == null || canExecute(Cast(parameter));

        public override void Execute(object parameter) => execute(Cast(parameter));

        private static T Cast(object parameter) => parameter == null ? default(T) : (T)parameter;
    }
}
