// Stand-in for the tray notifier, which is a program of its own: it only keeps its state.
using System;
using System.Collections.Generic;

using RSControls.Notifications;

namespace TormeraTray
{
	public class TormeraTrayNotifier
	{
		bool running;
		internal IntPtr notifierHwnd;
		internal List<ITormeraNotifierListener> listeners = new List<ITormeraNotifierListener>();

		public void StartTormeraTray(bool silent)
		{
			running = true;
			Console.WriteLine("[tray] notifier started");
		}

		public void StopTormeraTray()
		{
			running = false;
			Console.WriteLine("[tray] notifier stopped");
		}

		public bool IsRunning()
		{
			return running;
		}

		public void OnTormeraNotifierReady(IntPtr hWnd)
		{
			notifierHwnd = hWnd;
		}

		public void addListener(ITormeraNotifierListener listener)
		{
			listeners.Add(listener);
		}

		public void removeListener(ITormeraNotifierListener listener)
		{
			listeners.Remove(listener);
		}
	}
}
