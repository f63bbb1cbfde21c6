namespace DradeZa.Applications.SITB_Monitoring
{
	using System;
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Windows.Threading;
	using DradeZa.Drc;
	using DradeZa.Util;
	using DradeZa.Wpf.Framework.Services;

	/// <summary>
	///   Interaction logic for App.xaml
	/// </summary>
	public class App : Application
	{
		private bool _contentLoaded;

		public App()
		{
			AssemblyManager.Start(false);

			// Handle logging of all exceptions.
			AppDomain.CurrentDomain.UnhandledException += AppDomainCurrentDomainUnhandledException;
			TaskScheduler.UnobservedTaskException += TaskSchedulerUnobservedTaskException;
		}

		private void ApplicationStartup(object sender, StartupEventArgs e)
		{
			try
			{
				StApp.Start(default(DrcConnectionType), null, null);
				this.MainWindow = new MainWindow();
				this.MainWindow.Show();
			}
			catch (Exception exception)
			{
				ServiceProvider.Logger.Log(
					EventLogEntryType.Error,
					1,
					exception,
					false,
					"Failed to initialize application or DRC correctly:");

				ServiceProvider.Instance.Resolve<IMessageBoxService>()
							   .ShowError(exception.Message);
				Shutdown(-1);
			}
		}

		private void ApplicationExit(object sender, ExitEventArgs e)
		{
			StApp.End();
		}

		private void ApplicationDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			// Log it. The application shall not crash.
			ServiceProvider.Logger.Display(
			                               EventLogEntryType.Error,
			                               1,
			                               e.Exception,
			                               true,
			                               "Unhandled exception raised.");

			e.Handled = true;
		}

		private void AppDomainCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			string message = e.ExceptionObject.ToString();
			ServiceProvider.Logger.Log(EventLogEntryType.Error, 1, message);

			ServiceProvider.Instance.Resolve<IMessageBoxService>().ShowInformation(message);
		}

		private void TaskSchedulerUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
		{
			// Log it. The application shall not crash.
			ServiceProvider.Logger.Display(
			                               EventLogEntryType.Error,
			                               2,
			                               e.Exception,
			                               false,
			                               "A faulted .NET task was never observed:");
			if (Debugger.IsAttached)
			{
				Debugger.Break();
			}

			e.SetObserved();
		}

		/// <summary>
		///   InitializeComponent
		/// </summary>
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}
			_contentLoaded = true;
			this.Startup += ApplicationStartup;
			this.Exit += ApplicationExit;
			this.DispatcherUnhandledException += ApplicationDispatcherUnhandledException;
			System.Uri resourceLocater = new System.Uri(
			                                            "/SITB_Monitoring;component/app.xaml",
			                                            System.UriKind.Relative);

			System.Windows.Application.LoadComponent(this, resourceLocater);
		}

		/// <summary>
		///   Application Entry Point.
		/// </summary>
		[STAThread]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		public static void Main()
		{
			App app = new App();
			app.InitializeComponent();
			app.Run();
		}
	}
}
