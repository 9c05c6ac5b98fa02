using System;
using System.Windows.Input;
using JetBrains.Annotations;

namespace SO.ViewModelUtils.Utils
{
    public sealed class RelayCommand : RelayCommand<object>
    {
        /// <inheritdoc />
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public RelayCommand([NotNull] Action execute,
                            [CanBeNull] Func<bool> canExecute = null)
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
            // The wrapper ignores the command parameter, so this type suits bindings that pass no
            // CommandParameter.
            ExecuteAction = _ => execute();
            // A null canExecute is captured as null and checked on each call, so the command is
            // then always enabled.
            CanExecutePredicate = _ => (canExecute == null) || canExecute();
        }
    }

    public class RelayCommand<T> : ICommand
    {
        /// <summary>
        /// Creates new <see cref="RelayCommand{T}"/> with the specified execution logic and execution status logic.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public RelayCommand([NotNull] Action<T> execute,
                            [CanBeNull] Predicate<T> canExecute = null)
        {
            ExecuteAction = execute ?? throw new ArgumentNullException(nameof(execute));

            // If no can execute logic is provided then allow execution all the time.
            CanExecutePredicate = canExecute ?? (_ => true);
        }

        /// <summary>
        /// Event triggered when the status of the <see cref="RelayCommand{T}"/> changes and invalidates the execution status
        /// of the command.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Subscribers are forwarded to CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute on input and focus changes; call
            // CommandManager.InvalidateRequerySuggested to force a re-query.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <returns>Indicates if the command can be executed. True if the command can execute.</returns>
        public bool CanExecute(object parameter) => CanExecutePredicate((T)parameter);

        /// <summary>
        /// Execute the logic of the command.
        /// </summary>
        public void Execute(object parameter) => ExecuteAction((T)parameter);

        /// <summary>
        /// Derived classes must set both delegates in their constructor; the parameterless base
        /// constructor leaves them null.
        /// </summary>
        protected Predicate<T> CanExecutePredicate { get; init; }

        protected Action<T> ExecuteAction { get; init; }

        /// <summary>
        /// Only for subclasses that assign the delegates themselves, as RelayCommand does.
        /// </summary>
        protected RelayCommand()
        {
        }
    }
}
