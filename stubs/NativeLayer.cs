// Stand-in for the product's native C++ layer, which is not part of this project: plain unmanaged
// structs reached by pointer, and the native exports and bindings that the managed kernel calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using ManagedInterfaces;
using TormeraComponents;
using BelsaTra.Tormera.CrashHandler;

/// <summary>
/// Allocates and frees the native stand-ins, as new and delete do in the native layer.
/// </summary>
public static unsafe class NativeHeap
{
	public static T* New<T>() where T : unmanaged
	{
		T* p = (T*)Marshal.AllocHGlobal(sizeof(T));
		*p = default(T);
		return p;
	}

	public static void Delete<T>(T* p) where T : unmanaged
	{
		Marshal.FreeHGlobal((IntPtr)p);
	}
}

/// <summary>
/// The licence manager. It holds no licence: only a test fills Licenses, and nothing makes a key.
/// </summary>
public unsafe struct CRSLicenseManagerImpl
{
	internal static List<LicenseDetailedInfo> Licenses = new List<LicenseDetailedInfo>();
	internal static Dictionary<EnumTormeraFeatures, int> DemoCounters = new Dictionary<EnumTormeraFeatures, int>();

	IntPtr m_hLicenseManagerListener;

	/// <summary>
	/// Kept like a gcroot: a GCHandle to the managed listener.
	/// </summary>
	public IRSManagedLicenseManagerListener m_licenseManagerListener
	{
		set
		{
			if (m_hLicenseManagerListener != IntPtr.Zero)
				GCHandle.FromIntPtr(m_hLicenseManagerListener).Free();
			m_hLicenseManagerListener = value == null ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(value));
		}
	}

	public int getLicensesList(List<LicenseDetailedInfo> list, int* maxRegType)
	{
		if (list != null)
			list.AddRange(Licenses);
		*maxRegType = Licenses.Select(l => (int)l.regtype).DefaultIfEmpty(0).Max();
		return Licenses.Count;
	}

	public bool isFeatureAllowed(EnumTormeraFeatures feature, bool showLicenseDlg) { return Licenses.Count > 0; }

	public bool isFeatureVisible(EnumTormeraFeatures feature) { return true; }

	public bool isFeatureLimited(EnumTormeraFeatures feature) { return Licenses.Count == 0; }

	public bool IsDemoLicense() { return Licenses.Count == 0; }

	public bool IsLicenseContainingAbo() { return false; }

	public void incrementDemoCounter(EnumTormeraFeatures feature, int value, bool showLicenseDlg)
	{
		DemoCounters.TryGetValue(feature, out int counter);
		DemoCounters[feature] = counter + value;
	}

	/// <summary>
	/// 0 left while no licence is held, -1 (no limit) with one; not silent, it shows the limit.
	/// </summary>
	public int getFeatureTimeLimit(EnumTormeraFeatures feature, bool silent)
	{
		int secondsLeft = Licenses.Count == 0 ? 0 : -1;
		if (!silent)
			Console.WriteLine("[dialog] time limit of {0}: {1}", feature, secondsLeft);
		return secondsLeft;
	}

	public int getFeatureSizeLimit(EnumTormeraFeatures feature, bool silent) { return Licenses.Count == 0 ? 0 : -1; }

	public void removeLicense(uint serialNumberIndex) { Licenses.RemoveAt((int)serialNumberIndex); }

	public void releaseDispatcher() { m_licenseManagerListener = null; }
}

public struct CJobSectionManager
{
	public unsafe void onGuiLoaded(HWND__* mainWindowHwnd, uint showJobMsgId)
	{
		Console.WriteLine("[jobs] GUI loaded, show job message {0}", showJobMsgId);
	}
}

public struct CTormeraHelp
{
	public void copyHelpFiles(eTormeraViews view)
	{
		Console.WriteLine("[help] help files copied for {0}", view);
	}
}

public unsafe struct TormeraManagerImpl
{
	public IGlobalPlayer* m_pGlobalPlayer;

	public static TormeraManagerImpl* Create()
	{
		TormeraManagerImpl* pManager = NativeHeap.New<TormeraManagerImpl>();
		pManager->m_pGlobalPlayer = NativeHeap.New<IGlobalPlayer>();
		return pManager;
	}
}

public struct IGlobalPlayer { }
public struct CTormeraDiskSpaceChecker { }
public struct HWND__ { }
public struct CCOMediator { }
public struct ITormeraManager { }
public struct CFingerprintManager { }
public struct CAutotagger { }
public struct CDriverOnDemandManager { }
public struct CKernelConfigListener { }
public struct CTormeraWpfWrapper { }
public struct CSystemWideFlag { }
public struct FilePathString { }
public struct CLanguageSupport { }
public struct CTormeraCmdLineParser { }
public struct CSkinParsersManager { }
public struct RSConfig { }
public struct CRSModule { }
public struct CDummyRSConfigListener { }

namespace boost
{
	public struct shared_ptr { }
}

namespace BelsaTra.BaseServices.DebugUtils
{
	public unsafe struct ScopedTrace
	{
		long m_startTicks;

		public static ScopedTrace* Start(DateTime startTime)
		{
			ScopedTrace* pTrace = NativeHeap.New<ScopedTrace>();
			pTrace->m_startTicks = startTime.Ticks;
			return pTrace;
		}

		public void complete()
		{
			Console.WriteLine("[trace] completed after {0} ms", (DateTime.Now.Ticks - m_startTicks) / TimeSpan.TicksPerMillisecond);
		}

		public void abort()
		{
			Console.WriteLine("[trace] aborted by shutdown");
		}
	}
}

public static class FunctionImports
{
	public static void InstallCrashHandlers() { Console.WriteLine("[crash handler] installed"); }

	public static void OnPingWarning() { Console.WriteLine("[crash handler] ping warning"); }

	public static void OnPingError() { Console.WriteLine("[crash handler] ping error"); }

	public static void SetTormeraStateForCrashHandler(TormeraState state) { Console.WriteLine("[crash handler] state {0}", state); }

	public static bool IsWinXpStyleScalingNeeded()
	{
		return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major < 6;
	}
}

public static class SyvoNixBindings
{
	public static unsafe void CTormeraDiskSpaceChecker_RestartDiskSpaceCheck(CTormeraDiskSpaceChecker* pChecker)
	{
		Console.WriteLine("[disk space] check restarted");
	}

	public static unsafe void TormeraManagerWpf_SetLanguage(TormeraManagerImpl* pManager, int moduleId)
	{
	}
}

namespace NativeExports
{
	public static class CRSModuleBasedNativeExports
	{
		/// <summary>
		/// The view that the installer left, -1 for none.
		/// </summary>
		internal static int installerView = -1;

		public static int getRSInstallerView() { return installerView; }

		public static bool validateView(int view) { return Enum.IsDefined(typeof(eTormeraViews), view); }

		public static void clearInstallerViewEntry() { installerView = -1; }

		/// <summary>
		/// The system's HTTP proxy: here the http_proxy environment variable, "" when unset.
		/// </summary>
		public static string getSystemHttpProxy() { return Environment.GetEnvironmentVariable("http_proxy") ?? ""; }
	}
}
