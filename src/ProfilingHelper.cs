/*
 * Keeps startup profiling state: the time main was entered, native trace pointers and two tick
 * counts passed in from outside. StartShowDialogProfiling opens a trace, and Dispose completes
 * each trace that is still set and nulls its pointer.
 */
using System;
using System.Runtime.ExceptionServices;
using NativeExports;
using BelsaTra.BaseServices.DebugUtils;

class ProfilingHelper : IDisposable
{
	DateTime					mainEnteredTimeStamp;

	unsafe ScopedTrace*			showDialogScopedTrace;
	unsafe ScopedTrace*			runningScopedTrace;

	private static string		STARTUP_COMPLETE_KEY_NAME = "HKEY_CURRENT_USER\\Software\\BelsaTra\\Starter";
	private static string		STARTUP_COMPLETE_VALUE_NAME = "StartupComplete";

	int							m_starterElapsedTicks;
	int							m_preloadCompletedElapsedTicks;

	public unsafe ProfilingHelper(DateTime _mainEnteredTimeStamp)
	{
		mainEnteredTimeStamp = _mainEnteredTimeStamp;
		showDialogScopedTrace = null;
		runningScopedTrace = null;

		m_starterElapsedTicks = 0;
		m_preloadCompletedElapsedTicks = 0;
	}

	public unsafe void StartShowDialogProfiling()
	{
		// The trace starts from the stored main-entry time rather than now, so it also covers the
		// time before this call.
		showDialogScopedTrace = ScopedTrace.Start(mainEnteredTimeStamp);
	}

	private void DisposeManaged()
	{
		DisposeUnmanaged();
	}

	private unsafe void DisposeUnmanaged()
	{
		// The pointer is nulled right after complete, so a second Dispose does not complete the
		// same trace again.
		if (showDialogScopedTrace != null)
		{
			showDialogScopedTrace->complete();
			showDialogScopedTrace = null;
		}
		if (runningScopedTrace != null)
		{
			runningScopedTrace->complete();
			runningScopedTrace = null;
		}
	}

	public void SetStarterElapsedTicks(int starterElapsedTicks, int preloadElapsedTicks)
	{
		// Both values are stored as given, without unit or range checks.
		m_starterElapsedTicks = starterElapsedTicks;
		m_preloadCompletedElapsedTicks = preloadElapsedTicks;
	}

	public unsafe void NotifyShutdown()
	{
		if (runningScopedTrace != null)
		{
			runningScopedTrace->abort();
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			DisposeManaged();
		}
		else
		{
			DisposeUnmanaged();
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	
}
