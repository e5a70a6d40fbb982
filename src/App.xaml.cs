using Autofac;
using JalvoTo.Models;
using JalvoTo.Views;

namespace JalvoTo
{
    /// <summary>
    /// The bootstrapper hooks Startup when it is created; there it checks the licence and shows
    /// the shell, so no StartupUri is set.
    /// </summary>
    public partial class App
    {
        public App()
        {
            var bootStrapper = new JalvoToAutofacBootStrapper();
            // An error that reaches the dispatcher is offered to the user as an error report.
            DispatcherUnhandledException += (sender, e) =>
            {
                new UnhandledExceptionWindow(bootStrapper.LifetimeContainer.Resolve<ApplicationSettingsModel>(), new ResendableExceptionModel(e.Exception)).ShowDialog();
                e.Handled = true;
            };
        }
    }
}
