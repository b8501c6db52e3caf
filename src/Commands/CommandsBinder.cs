using System.Windows;
using System.Windows.Input;

namespace ActiveDirectoryPhotoEditor.Commands
{
    /// <summary>
    /// Defines the application's routed commands and attaches their handlers to a window. The XAML
    /// ribbon buttons refer to the static properties, so a window must call the Bind methods or the
    /// buttons stay disabled.
    /// </summary>
    static class CommandsBinder
    {
        /// <summary>
        /// Routed command names are registered with this type as owner; the instances must stay
        /// single so bindings and XAML references match.
        /// </summary>
        private static readonly RoutedCommand _exitCommand = new RoutedCommand(
            "Exit", typeof(CommandsBinder));
        public static RoutedCommand Exit
        {
            get => _exitCommand;
        }

        private static readonly RoutedCommand _aboutCommand = new RoutedCommand(
           "About", typeof(CommandsBinder));
        public static RoutedCommand About
        {
            get => _aboutCommand;
        }


        private static readonly RoutedCommand _registerCommand = new RoutedCommand(
           "Register", typeof(CommandsBinder));
        public static RoutedCommand Register
        {
            get => _registerCommand;
        }

        private static readonly RoutedCommand _helpCommand = new RoutedCommand(
           "Help", typeof(CommandsBinder));
        public static RoutedCommand Help
        {
            get => _helpCommand;
        }

        /// <summary>
        /// Bind exit command
        /// </summary>
        public static void BindExitCommand(Window window)
        {
            BindCommand(window, _exitCommand, ExitCommand.Executed, ExitCommand.CanExecute);
        }

        /// <summary>
        /// Bind about command
        /// </summary>
        public static void BindAboutCommand(Window window)
        {
            BindCommand(window, _aboutCommand, AboutCommand.Executed, AboutCommand.CanExecute);
        }


        /// <summary>
        /// Bind register command
        /// </summary>
        public static void BindRegisterCommand(Window window)
        {
            BindCommand(window, _registerCommand, RegisterCommand.Executed, RegisterCommand.CanExecute);
        }


        /// <summary>
        /// Bind help command
        /// </summary>
        public static void BindHelpCommand(Window window)
        {
            BindCommand(window, _helpCommand, HelpCommand.Executed, HelpCommand.CanExecute);
        }

        /// <summary>
        /// Bind a command
        /// </summary>
        /// <param name="window">Window to which the command is binded</param>
        /// <param name="command">Command</param>
        /// <param name="executed">Method used when the command is executed</param>
        /// <param name="canExecute">Method used to check whether the command can be executed</param>
        private static void BindCommand(Window window, ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute)
        {
            // Bindings are added to the window, so the commands only work inside that window's
            // element tree. Calling a Bind method twice adds a duplicate binding.
            window.CommandBindings.Add(new CommandBinding(command, executed, canExecute));
        }
    }
}
