/*
 * Progress pop-up whose setters may be called from any thread. Each setter marshals its update to
 * the UI thread with a blocking Invoke, so the caller waits until the change is applied. When
 * visibility changes, one nested dispatcher frame is pumped so the change is drawn before the
 * handler returns.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace GalriVia.App.Views.Pop
{
	/// <summary>
	///     Progress.xaml 的交互逻辑
	/// </summary>
	public partial class Progress
	{
		private int progressBarValue;

		public Progress()
		{
			InitializeComponent();
			IsVisibleChanged += ProgressBarView_IsVisibleChanged;
		}

		private void ProgressBarView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// The Background-priority callback runs only after higher-priority work such as layout
			// and rendering has finished, then ends the frame; PushFrame blocks until then.
			var frame = new DispatcherFrame();

			Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(f =>
			{
				((DispatcherFrame)f).Continue = false;
				return null;
			}), frame);
			Dispatcher.PushFrame(frame);
		}


		public void SetProgressBarValue(int value)
		{
			// Compares against the cached last value, so repeated calls with the same number skip
			// the dispatcher round trip.
			if (value == progressBarValue)
			{
				return;
			}

			progressBarValue = value;
			// The int is converted because ValueProperty holds a double.
			pb_progressBar.Dispatcher.Invoke((Action<DependencyProperty, object>)pb_progressBar.SetValue,
				DispatcherPriority.Background, RangeBase.ValueProperty, Convert.ToDouble(value));
		}


		public void SetProgressBarValueTwo(int value)
		{
			// Unlike SetProgressBarValue, this compares against the bar's live Value rather than
			// the cached field.
			if (value == pb_progressBar.Value)
			{
				return;
			}

			pb_progressBar.Dispatcher.Invoke((Action<DependencyProperty, object>)pb_progressBar.SetValue,
				DispatcherPriority.Background, RangeBase.ValueProperty, Convert.ToDouble(value));
		}


		public void SetProgressBarText(string value)
		{
			th_waiting.Dispatcher.Invoke((Action)(() =>
			{
				th_waiting.Text = value;
				// Every call also makes the text visible.
				th_waiting.Visibility = Visibility.Visible;
			}));
		}

		public void SetProgressBarTextTwo(string value)
		{
			th_waiting2.Dispatcher.Invoke((Action)(() =>
			{
				th_waiting2.Text = value;
				th_waiting2.Visibility = Visibility.Visible;
			}));
		}

		public double GetProgressBarValue()
		{
			return pb_progressBar.Value;
		}
	}
}
