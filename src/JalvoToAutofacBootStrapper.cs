/*
 * Bootstraps a Caliburn.Micro WPF application on an Autofac container whose root view model is
 * JalvoToViewModel. ConfigureContainer fills the container with services, views, models,
 * configuration types and two toast notifiers. OnStartup then resolves the license manager and, if
 * the license is invalid, runs registration dialogs until it is valid or the process exits. Only
 * after that does it show the IShell root view and raise the startup event through the mediator.
 * LifetimeContainer exposes the built container to outside callers.
 */
using Autofac;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using JalvoTo.Calculator.Model;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Controls;
using JalvoTo.Extensions;
using JalvoTo.Models;
using JalvoTo.Services.License;
using JalvoTo.Services.Logging;
using JalvoTo.Shared;
using JalvoTo.ViewModels;
using JalvoTo.Views;
using JalvoTo.Views.License;
using Caliburn.Micro;
using Caliburn.Micro.Autofac;
using JalvoTo.Properties;
using JalvoTo.Service;
using JalvoTo.Service.FeatureTracking;
using JalvoTo.Service.Notification;
using JalvoTo.Service.Snapshot;
using JalvoTo.Service.Updater;
using JalvoTo.Service.Weather;
using JalvoTo.Service.Window;
using NLog.Fluent;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;

namespace JalvoTo
{
	public class JalvoToAutofacBootStrapper : TypedAutofacBootStrapper<JalvoToViewModel>
	{
		/// <summary>
		/// Name of the notifier registration whose toasts stay until dismissed or pushed out by
		/// newer ones; see RegisterService.
		/// </summary>
		public const string UserDismissableNotifierKey = "userdismissable";

		/// <summary>
		/// Name of the notifier registration whose toasts expire after a fixed time; the same
		/// instance is also registered as "notifiers.weather".
		/// </summary>
		public const string TimeBasedNotifierKey = "timebased";

		public JalvoToAutofacBootStrapper()
		{
		}

		/// <summary>
		/// Gates startup on the license. An invalid license with no code entered shows the
		/// evaluation window. An invalid license with a code entered shows the expired message if
		/// that applies, then the register popup. Either path ends with a validity check that can
		/// stop the process.
		/// </summary>
		protected override void OnStartup(object sender, StartupEventArgs e)
		{
			ILicenseManager licenseManager = Container.Resolve<ILicenseManager>();
			Func<RegisterView> registerViewResolver = Container.Resolve<Func<RegisterView>>();
			// The current mode is saved here and restored before the shell opens, so the license
			// dialogs never change the application's normal shutdown behaviour.
			var shutdownMode = Application.Current.ShutdownMode;
			// In WPF the first window shown becomes the main window, so under an on-close mode,
			// closing a license dialog would end the application before the shell appears.
			Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
			if (!licenseManager.IsValid())
			{
				if (!licenseManager.HasLicenseCodeEntered())
				{
					var evaluateRegistrationWindow = new InitialEvaluationRegistrationWindow(licenseManager).ShowDialog();
					// Only an explicit false result leads to the register popup; true or null
					// falls through to showing the shell.
					if (evaluateRegistrationWindow == false)
					{
						var show = new PopupWindow(registerViewResolver.Invoke(), TranslateExtension.GetString("Register_MenuItem"), false, null, "Save", null).ShowDialog();
						if (!licenseManager.IsValid())
						{
							LoggingService.Logger.Fatal().Message("Application shutting down because no license code has been entered.").Property("LicenseStatus", licenseManager.GetRawStatus().ToString()).Write();
							var show2 = MessageBox.Show(Tooltips.MC_JALVOTO_STARTUP_LICENSEMISSING_MESSAGE, Resources.CheckLicenseDialog_Title, MessageBoxButton.OK);
							// Environment.Exit ends the process at once, so none of the later
							// startup steps run.
							Environment.Exit(Environment.ExitCode);
						}
					}
				}
				else
				{
					if (!licenseManager.IsValid())
					{
						// The expired notice is informational only; the register popup below is
						// shown whether or not the evaluation has expired.
						if (licenseManager.IsEvaluationExpired())
						{
							LoggingService.Logger.Error().Message("Application evaluation expired.").Write();
							var messageBoxResult = MessageBox.Show(LocalizedStrings.CheckLicense_Expired_Message, Resources.CheckLicenseDialog_Title);
						}
						var show2 = new PopupWindow(registerViewResolver.Invoke(), TranslateExtension.GetString("Register_MenuItem"), false, null, "Save", null).ShowDialog();
						if (!licenseManager.IsValid())
						{
							LoggingService.Logger.Fatal().Message("Application shutting down because no license code has been entered.").Property("LicenseStatus", licenseManager.GetRawStatus()).Write();
							var show3 = MessageBox.Show(Resources.CheckLicense_Failed_Message, Resources.CheckLicense_Failed_Title, MessageBoxButton.OK);
							Environment.Exit(Environment.ExitCode);
						}
					}
					// Last check before the shell opens. The branch above exits when the popup
					// leaves the license invalid, so this only runs if that branch was skipped.
					if (!licenseManager.IsValid())
					{
						LoggingService.Logger.Fatal().Message("Application shutting down because the license is invalid.").Property("LicenseStatus", licenseManager.GetRawStatus()).Write();
						var show4 = MessageBox.Show(LocalizedStrings.CheckLicense_LicenseError_Message, Resources.CheckLicenseDialog_Title);
						Environment.Exit(Environment.ExitCode);
					}
				}
			}
			Application.Current.ShutdownMode = shutdownMode;
			// The shell is displayed before the startup event is raised, so handlers of
			// JalvoToStartupEventArgs run with the main window already created.
			DisplayRootViewFor<IShell>();
			LoggingService.Logger.Info().Message("Application started.").Property("MachineId", licenseManager.GetMachineId()).Write();
			var mediator = Container.Resolve<IMediator>();
			mediator.RaiseEvent<JalvoToStartupEventArgs>(new JalvoToStartupEventArgs());
		}

		/// <summary>
		/// Base registrations come first, then the groups below in this fixed order.
		/// </summary>
		protected override void ConfigureContainer(ContainerBuilder builder)
		{
			base.ConfigureContainer(builder);
			RegisterSystem(builder);
			RegisterTooltips(builder);
			RegisterService(builder);
			RegisterView(builder);
			RegisterModel(builder);
			RegisterOther(builder);
			RegisterConfiguration(builder);
		}

		private void RegisterOther(ContainerBuilder pBuilder)
		{
			// Every type whose name ends in "Model" in the selected assemblies is registered as
			// itself, with a new instance for each resolve.
			pBuilder.RegisterAssemblyTypes(this.SelectAssemblies().ToArray<Assembly>()).Where((Type t) => t.Name.EndsWith("Model")).AsSelf().InstancePerDependency();
		}

		private void RegisterConfiguration(ContainerBuilder pBuilder)
		{
			// Configuration types that implement ISingleInstance share one instance, exposed both
			// as their interfaces and as themselves.
			pBuilder.RegisterAssemblyTypes(new Assembly[] { Assembly.GetExecutingAssembly() }).Where((Type t) => t.Name.EndsWith("Configuration") && t.GetInterfaces().Any((Type i) => i == typeof(ISingleInstance))).AsImplementedInterfaces().AsSelf().SingleInstance();
			// All other configuration types get a new instance per resolve, and ISingleInstance is
			// excluded from the services they provide.
			pBuilder.RegisterAssemblyTypes(new Assembly[] { Assembly.GetExecutingAssembly() }).Where((Type t) => t.Name.EndsWith("Configuration") && !t.GetInterfaces().Any((Type i) => i == typeof(ISingleInstance))).Except<ISingleInstance>().AsImplementedInterfaces().AsSelf();
		}

		private void RegisterModel(ContainerBuilder pBuilder)
		{
			// A factory is used so that Load runs once, on first resolve, and every consumer
			// shares that loaded instance.
			pBuilder.Register<ApplicationSettingsModel>((IComponentContext c) =>
			{
				ApplicationSettingsModel model = new ApplicationSettingsModel();
				model.Load();
				return model;
			}).SingleInstance();
			pBuilder.RegisterType<EvterexRacerModel>().SingleInstance();
			pBuilder.RegisterType<FuelSystemModel>().SingleInstance();
			pBuilder.RegisterType<WeatherDataModel>().SingleInstance();
			pBuilder.RegisterType<CompressionRatioModel>().SingleInstance();
		}

		private void RegisterTooltips(ContainerBuilder pBuilder)
		{
			// Same pattern as the settings model: loaded once on first resolve, then shared.
			pBuilder.Register((IComponentContext c) =>
			{
				TooltipsCollection model = new TooltipsCollection();
				model.Load();
				return model;
			}).SingleInstance();
		}

		private void RegisterService(ContainerBuilder pBuilder)
		{
			pBuilder.RegisterType<Mediator>().AsImplementedInterfaces().SingleInstance();
			pBuilder.RegisterType<NotificationService>().AsImplementedInterfaces().SingleInstance();
			pBuilder.RegisterType<WeatherService>().AsImplementedInterfaces().SingleInstance();
			pBuilder.RegisterType<UpdateService>().AsImplementedInterfaces().SingleInstance();
			pBuilder.RegisterType<WindowService>().AsImplementedInterfaces().SingleInstance();
			pBuilder.RegisterType<SnapshotService>().AsImplementedInterfaces().SingleInstance();
			pBuilder.RegisterType<FeatureTrackingService>().AsImplementedInterfaces().SingleInstance();
			// Application.Current.MainWindow is read when this is first resolved, not at
			// registration. Toasts appear in the window's top-right corner offset by 10 and 10,
			// expire after 10 seconds, and at most 5 are shown at once.
			pBuilder.Register(delegate (IComponentContext c)
			{
				return new Notifier(delegate (NotifierConfiguration cfg)
				{
					cfg.PositionProvider = new WindowPositionProvider(Application.Current.MainWindow, Corner.TopRight, 10, 10);
					cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(TimeSpan.FromSeconds(10.0), MaximumNotificationCount.FromCount(5));
					cfg.Dispatcher = Application.Current.Dispatcher;
				});
			}).Named<Notifier>(TimeBasedNotifierKey).Named<Notifier>("notifiers.weather").SingleInstance();
			pBuilder.Register(delegate (IComponentContext c)
			{
				return new Notifier(delegate (NotifierConfiguration cfg)
				{
					cfg.PositionProvider = new WindowPositionProvider(Application.Current.MainWindow, Corner.TopRight, 10, 10);
					// There is no time limit here: toasts stay until closed, or until a sixth
					// arrives and the count limit of 5 removes one.
					cfg.LifetimeSupervisor = new CountBasedLifetimeSupervisor(MaximumNotificationCount.FromCount(5));
					cfg.Dispatcher = Application.Current.Dispatcher;
				});
			}).Named<Notifier>(UserDismissableNotifierKey).SingleInstance();
		}

		private void RegisterSystem(ContainerBuilder pBuilder)
		{
			pBuilder.RegisterType<LicenseManager>().AsImplementedInterfaces().SingleInstance();
		}

		private void RegisterView(ContainerBuilder pBuilder)
		{
			Assembly[] array = this.SelectAssemblies().ToArray<Assembly>();
			// Views are resolved as themselves with Autofac's default lifetime, so each resolve
			// builds a new view.
			pBuilder.RegisterAssemblyTypes(array).Where((Type t) => t.Name.EndsWith("View")).AsSelf();
		}

		protected override void PrepareApplication()
		{
			base.PrepareApplication();
			// This is the mode OnStartup saves and puts back after the license check.
			Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
		}

		/// <summary>
		/// Gives outside code access to the bootstrapper's Autofac container.
		/// </summary>
		public IContainer LifetimeContainer
		{
			get
			{
				return this.Container;
			}
		}
	}
}
