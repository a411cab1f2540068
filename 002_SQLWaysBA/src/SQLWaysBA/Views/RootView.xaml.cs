/*
 * Main installer window. It binds the root view model, reports its native window handle back to
 * it, loads the logo, and lets the header be dragged to move the window.
 */
using System.Windows.Media.Imaging;

namespace SQLWaysBA.Views
{
	using System.Windows;
	using System.Windows.Interop;
	using System;
	using System.Windows.Controls.Primitives;
	using SQLWaysBA.ViewModels;

	/// <summary>
	/// Interaction logic for RootView.xaml
	/// </summary>
	public partial class RootView : Window
	{
		public RootView(RootViewModel viewModel)
		{
			this.DataContext = viewModel;
			// Closing the window shuts down the dispatcher, which ends the UI message loop.
			this.Closed += (sender, e) => this.Dispatcher.InvokeShutdown();
			InitializeComponent();

			// EnsureHandle creates the native handle before the window is shown, so the view model
			// has it from the start.
			viewModel.ViewWindowHandle = new WindowInteropHelper(this).EnsureHandle();

			var resourceLocater = new Uri(@"/SQLWaysBA;component/Resources/Logo.png", UriKind.Relative);
			this.LogoImage.Source = new BitmapImage(resourceLocater);
		}

		private void headerThumb_DragDelta(object sender, DragDeltaEventArgs e)
		{

			// Moves the window by the offsets that the header thumb reports during a drag.
			this.Left += e.HorizontalChange;
			this.Top += e.VerticalChange;
		}
	}
}
