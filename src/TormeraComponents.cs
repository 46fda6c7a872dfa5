/*
 * Contracts and shared state for the kernel and its components. SyvoNixBase lists the operations
 * the kernel offers. Components derive from a base class whose hooks do nothing by default, and a
 * list keeps them in the order they are added. Singletons hold the edition flags, the active view
 * and the licence validator. TormeraView.Instance and LicenseValidator.Instance stay null until
 * something assigns them.
 */
using System;
using System.Collections.Generic;

using ManagedInterfaces;
using RSControls.Notifications;

namespace TormeraComponents
{
	public abstract class SyvoNixBase : ISyvoNix
	{
		public abstract void DumpHeapAllocs(string header);
		public abstract void applyNewLanguage();
		public abstract void ShowRadioStationsRestrictionsDialog();
		public abstract List<SkinFrameStrings> getAvailableSkinList();
		public abstract List<ZoomFactorStrings> getZoomFactorList();
		public abstract void ShowFilterSettingsAdvancedDialog();
		public abstract ILicenseManager getLicenseManager();
		public abstract bool IsTormeraNotifierRunning();
		public abstract void StartTormeraNotifier();
		public abstract void OnTormeraNotifierReady(IntPtr hWnd);
		public abstract void StopTormeraNotifier();
		public abstract void addTormeraNotifierListener(ITormeraNotifierListener listener);
		public abstract void removeTormeraNotifierListener(ITormeraNotifierListener listener);
		public abstract ITormeraInterfaces GetTormeraInterfaces();
		public abstract InterfacesCollector GetTormeraInterfacesCollector();
		public abstract void OnPingWarning();
		public abstract void OnPingError();
		public abstract void setTormeraStateForCrashHandlerOnShutdown();
		public abstract void registerLicenseManagerListener();
		public abstract void showLicenseDialogOnAppStart();
		public abstract void showLicenseDialogOnAppEnd();
		public abstract void showAppStartDialog_FromDialogAPI();
	}

	public abstract class ITormeraComponent
	{
		public virtual void getInterfaces(InterfacesCollector collector)
		{
		}

		public virtual void uninitializeComponent()
		{
		}
	}

	public class TormeraComponentsList : List<ITormeraComponent>
	{
		/// <summary>
		/// Appends only, so the list keeps the call order and takes duplicates.
		/// </summary>
		public void AddComponent(ITormeraComponent component)
		{
			Add(component);
		}
	}

	/// <summary>
	/// Which edition this build is; the standard build is none of them.
	/// </summary>
	public class TormeraInfo
	{
		public static TormeraInfo Instance = new TormeraInfo();

		/// <summary>
		/// The setters are internal, so only this assembly and, through InternalsVisibleTo, the
		/// tests can set an edition. All the flags start false.
		/// </summary>
		public bool IsTormeraTVRecorder { get; internal set; }
		public bool IsPelmerelTVRecorder { get; internal set; }
		public bool IsTormeraTVPlayer { get; internal set; }
	}

	/// <summary>
	/// Numbers run from 0 to 3, so view 2 is eTormeraViewVideo and 3 is eTormeraViewRadio; 99, for
	/// example, is no view.
	/// </summary>
	public enum eTormeraViews { eTormeraViewDefault = 0, eTormeraViewMusic, eTormeraViewVideo, eTormeraViewRadio }

	public class TormeraView
	{
		public static TormeraView Instance;

		/// <summary>
		/// Virtual so that a subclass can report the real view; this base class always reports the
		/// default.
		/// </summary>
		public virtual eTormeraViews ActiveTormeraView
		{
			get { return eTormeraViews.eTormeraViewDefault; }
		}

		/// <summary>
		/// The skins belong to the WPF GUI, which is not part of this build.
		/// </summary>
		public List<SkinFrameStrings> getAvailableSkinList()
		{
			return new List<SkinFrameStrings>();
		}
	}

	public class LicenseValidator
	{
		public static LicenseValidator Instance;
	}

	public class SkinFrameStrings { }
	public class ZoomFactorStrings { }
	public class EqualizerDataModel { }
	public interface IEqualizerBusinessLogic { }
}
