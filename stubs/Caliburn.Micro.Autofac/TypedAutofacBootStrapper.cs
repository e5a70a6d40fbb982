// Stand-in for Caliburn.Micro.Autofac's TypedAutofacBootStrapper<TRootViewModel> and the parts of
// Caliburn.Micro's WPF bootstrapper, view locator and window manager that it relies on.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Autofac;
using Autofac.Features.ResolveAnything;

namespace Caliburn.Micro.Autofac
{
    /// <summary>
    /// Builds an Autofac container when the running application starts, then shows the view of the
    /// root view model as the main window.
    /// </summary>
    public class TypedAutofacBootStrapper<TRootViewModel>
    {
        /// <summary>
        /// Prepares the running application, whose Startup event then builds the container and
        /// calls OnStartup.
        /// </summary>
        public TypedAutofacBootStrapper()
        {
            PrepareApplication();
        }

        protected IContainer Container { get; private set; }

        protected virtual void PrepareApplication()
        {
            Application.Current.Startup += (sender, e) =>
            {
                var builder = new ContainerBuilder();
                ConfigureContainer(builder);
                // Registered last, so the root view model stays one instance whatever the
                // application's own scans register after the base.
                builder.RegisterType<TRootViewModel>().AsSelf().AsImplementedInterfaces().SingleInstance();
                Container = builder.Build();
                OnStartup(sender, e);
            };
        }

        protected virtual void OnStartup(object sender, StartupEventArgs e)
        {
            DisplayRootViewFor<TRootViewModel>();
        }

        /// <summary>
        /// Builds any unregistered concrete type on demand.
        /// </summary>
        protected virtual void ConfigureContainer(ContainerBuilder builder)
        {
            builder.RegisterSource(new AnyConcreteTypeNotAlreadyRegisteredSource());
        }

        /// <summary>
        /// The assemblies scanned for the application's types: the one the bootstrapper is in.
        /// </summary>
        protected virtual IEnumerable<Assembly> SelectAssemblies()
        {
            return new[] { GetType().Assembly };
        }

        /// <summary>
        /// Resolves T and shows its view as the main window. The view of X.ViewModels.FooViewModel
        /// is the window X.Views.FooView in the same assembly, with the view model as DataContext.
        /// </summary>
        protected void DisplayRootViewFor<T>()
        {
            object viewModel = Container.Resolve<T>();
            Type viewModelType = viewModel.GetType();
            string viewName = viewModelType.Namespace.Replace("ViewModels", "Views") + "." + viewModelType.Name.Replace("ViewModel", "View");
            Type viewType = viewModelType.Assembly.GetType(viewName, true);
            var view = (Window)Container.Resolve(viewType);
            view.DataContext = viewModel;
            Application.Current.MainWindow = view;
            view.Show();
        }
    }
}
