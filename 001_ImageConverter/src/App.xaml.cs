/*
 * Shows any unhandled UI-thread exception in a message box and marks it handled so the application
 * keeps running.
 */
using System;
using System.Windows;

namespace ImageConverter
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			MessageBox.Show(e.Exception.ToString());
			e.Handled = true;
		}
	}
}
