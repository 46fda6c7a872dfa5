/*
 * Wraps a native licence manager allocated in the constructor and answers feature and licence
 * questions for managed callers, either from that native object or, when
 * TormeraInfo.Instance.IsPelmerelTVRecorder is set, from Pelmerel.IsFullVersion alone. The
 * licence-tier checks fetch the licence list from the native manager, order it by registration
 * type descending and look only at the first entry. A listener registered through
 * registerLicenseChangeListener is stored both natively and in a managed field, and
 * ChangeViewFromBuyNowDialog calls it, so registration must come first. Of the methods that call
 * into the native manager, only IsLicenseContainingAbo checks the pointer for null, so the rest
 * must not run after Dispose or the finalizer has cleared it.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using ManagedConfig;
using ManagedInterfaces;
using NativeExports;
using BaseServicesNet;
using TormeraComponents;

using Dialog_API;

public partial class FeaturesValidator : IFeaturesValidator, ILicenseManager, IDisposable
{
	/// <summary>
	/// Set in the constructor and cleared only by DisposeUnmanaged.
	/// </summary>
	unsafe CRSLicenseManagerImpl*               m_pLicenseManager;

	string currentLicenseKey = "";

	/// <summary>
	/// Same object the native manager holds; ChangeViewFromBuyNowDialog calls it without a null
	/// check.
	/// </summary>
	IRSManagedLicenseManagerListener licenseManagerListener;

	public unsafe FeaturesValidator()
	{
		m_pLicenseManager = NativeHeap.New<CRSLicenseManagerImpl>();
	}

	~FeaturesValidator()
	{
		// The finalizer passes false, which still reaches DisposeUnmanaged, so the native
		// dispatcher is released even without an explicit Dispose.
		Dispose(false);
	}

	private void DisposeManaged()
	{
		DisposeUnmanaged();
	}

	private unsafe void DisposeUnmanaged()
	{
		// Nulling the pointer right after the release makes a second disposal do nothing.
		if (m_pLicenseManager != null)
		{
			m_pLicenseManager->releaseDispatcher();
			
			m_pLicenseManager = null;
		}
	}

	/// <summary>
	/// The native call gets no list to fill; its return value becomes *count and it writes the
	/// highest registration type through maxRegType.
	/// </summary>
	public unsafe void getLicensesInfo(int* count, int* maxRegType)
	{
		*count = (m_pLicenseManager->getLicensesList(null, maxRegType));
	}

	/// <summary>
	/// The highest registration type comes first.
	/// </summary>
	public unsafe List<LicenseDetailedInfo> getLicensesDetailedListSorted()
	{
		List<LicenseDetailedInfo> licensesList = new List<LicenseDetailedInfo>();
		int maxRegType;
		m_pLicenseManager->getLicensesList(licensesList, &maxRegType);
		// OrderByDescending is stable, so licences with equal regtype keep the native order;
		// regtypes 1, 3, 3 come out as 3, 3, 1.
		return licensesList.OrderByDescending(licenseInfo => licenseInfo.regtype).ToList();
	}

	public unsafe int getMaxLicenseRegistration()
	{
		int count, maxRegType;
		// The count is filled but discarded; only the maximum registration type is returned.
		getLicensesInfo(&count, &maxRegType);
		return maxRegType;
	}

	private bool isCodecFeature(EnumTormeraFeatures feature)
	{
		// Only the MP3 and AAC encoder features count as codec features, and these are the only
		// features the IsPelmerelTVRecorder branches can block.
		return feature == EnumTormeraFeatures.eTormeraFeatureMp3Encoder || feature == EnumTormeraFeatures.eTormeraFeatureAacEncoder;
	}

	public void ShowLicenseDialogOnAppStartOrExit(bool appStart)
	{
		if (IsDemoLicense())
			TormeraGUICallbacks.Action_ShowLicenseDialog(appStart);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool isFeatureAllowed(EnumTormeraFeatures feature, [MarshalAs(UnmanagedType.U1)] bool showLicenseDlg)
	{
		bool isAllowed;

		if (TormeraComponents.TormeraInfo.Instance.IsPelmerelTVRecorder)
		{
			// In the Pelmerel build the native manager is never asked: only codec features are
			// blocked, and only when it is not the full version.
			isAllowed = (!TormeraComponents.Pelmerel.IsFullVersion && isCodecFeature(feature)) ? false : true;
		}
		else
		{
			// Outside that build showLicenseDlg is passed through to the native manager unchanged.
			isAllowed = m_pLicenseManager->isFeatureAllowed(feature, showLicenseDlg);
		}

		return isAllowed;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool isFeatureVisible(EnumTormeraFeatures feature)
	{
		// TV recorder builds always hide these two devices, even before the Pelmerel and licence
		// checks.
		if ((TormeraComponents.TormeraInfo.Instance.IsTormeraTVRecorder ||
			 TormeraComponents.TormeraInfo.Instance.IsPelmerelTVRecorder) &&
			 ((int)eTormeraDevices.eTormeraDeviceGlobalPlayerInCommandClient == (int)feature ||
			  (int)eTormeraDevices.eTormeraDevicePodcastsRss == (int)feature))
			return false;

		if (TormeraComponents.TormeraInfo.Instance.IsPelmerelTVRecorder)
		{
			return (!TormeraComponents.Pelmerel.IsFullVersion && isCodecFeature(feature)) ? false : true;
		}

		// When the top licence is standard, these two devices are reported visible without asking
		// the native manager; this runs after the TV recorder filter, so it never reveals them in
		// those builds.
		if (IsStandard() && ((int)eTormeraDevices.eTormeraDeviceGlobalPlayerInCommandClient == (int)feature || 
			                 (int)eTormeraDevices.eTormeraDevicePodcastsRss == (int)feature))
			return true;

		return m_pLicenseManager->isFeatureVisible(feature);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool isFeatureLimited(EnumTormeraFeatures feature)
	{
		if (TormeraComponents.TormeraInfo.Instance.IsPelmerelTVRecorder)
		{
			// Uses the same expression as isFeatureAllowed, so in Pelmerel builds "limited" gives
			// the same result as "allowed".
			return (!TormeraComponents.Pelmerel.IsFullVersion && isCodecFeature(feature)) ? false : true;
		}

		return m_pLicenseManager->isFeatureLimited(feature);
	}

	public virtual unsafe void incrementDemoCounter(EnumTormeraFeatures feature, int value, [MarshalAs(UnmanagedType.U1)] bool showLicenseDlg)
	{
		m_pLicenseManager->incrementDemoCounter(feature, value, showLicenseDlg);
	}

	public virtual unsafe int getFeatureTimeLimit(EnumTormeraFeatures feature, [MarshalAs(UnmanagedType.U1)] bool silent)
	{
		int secondsLeft = m_pLicenseManager->getFeatureTimeLimit(feature, silent);
		return secondsLeft;
	}

	public virtual unsafe void showFeatureTimeLimit(List<EnumTormeraFeatures> featuresList)
	{
		// Only the feature FeatureLimitations picks as maximum is sent, with silent false, and the
		// returned limit is dropped; an empty list does nothing.
		if (featuresList.Count > 0)
			m_pLicenseManager->getFeatureTimeLimit(FeatureLimitations.Instance.getMaxFeatureFromVector(featuresList), false);
	}

	public virtual unsafe int getFeatureSizeLimit(EnumTormeraFeatures feature, [MarshalAs(UnmanagedType.U1)] bool silent)
	{
		int sizeleft = m_pLicenseManager->getFeatureSizeLimit(feature, silent);
		return sizeleft;
	}

	public virtual void onLimitExceeded(EnumTormeraFeatures feature)
	{
		DialogAPI.Instance.featureUnavailable(feature);
	}

	public virtual void onLimitedMedia(List<EnumTormeraFeatures> featuresList)
	{
		// An empty list shows no dialog; otherwise one dialog for the feature picked as maximum.
		if (featuresList.Count > 0)
			DialogAPI.Instance.featureUnavailable(FeatureLimitations.Instance.getMaxFeatureFromVector(featuresList));
	}

	public virtual void openEditLicenseDlg(LicenseEditDialogParams dialogParams)
	{
		// A null argument is replaced by default parameters built around this instance.
		if (dialogParams == null)
			dialogParams = new LicenseEditDialogParams(this);

		// The config flag decides whether the product activation dialog or the plain licence edit
		// dialog opens.
		if (LicenseManagerConfig.Instance.ProductActivationForLicenseEdit)		
			TormeraGUICallbacks.Action_ShowProductActivationDialog(dialogParams, false);		
		else
			TormeraGUICallbacks.Action_ShowLicenseEditDialog(dialogParams);
	}

	public virtual unsafe void removeLicense(int serialNumberIndex)
	{
		// The cast to uint turns a negative index into a large one, for example -1 into
		// 4294967295.
		m_pLicenseManager->removeLicense((uint)serialNumberIndex);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool IsLicenseContainingAbo()
	{
		if (TormeraComponents.TormeraInfo.Instance.IsPelmerelTVRecorder) 
			return false;
		// Here a cleared native pointer gives false instead of a dereference.
		return m_pLicenseManager == null ? false : m_pLicenseManager->IsLicenseContainingAbo();
	}

	public virtual void ChangeViewFromBuyNowDialog(int newView, [MarshalAs(UnmanagedType.U1)] bool allowRestartApp)
	{
		// The view config is written and visible tabs reset only when the view actually changes;
		// the listener is notified either way.
		if (CommonConfig.Instance.TormeraView != newView)
		{
			CommonConfig.Instance.TormeraView = newView;
			ManagedConfig.VisibleTabsConfig.Instance.ResetToDefaults();
		}
		this.licenseManagerListener.onActiveViewChanged((TormeraViewType)newView, allowRestartApp);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool IsDemoLicense()
	{
		if (TormeraComponents.TormeraInfo.Instance.IsPelmerelTVRecorder)
			return TormeraComponents.Pelmerel.IsFullVersion ? false : true;
		else
			return m_pLicenseManager->IsDemoLicense();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool IsStandard()
	{
		List<LicenseDetailedInfo> licensesDetailedListSorted = null;

		licensesDetailedListSorted = this.getLicensesDetailedListSorted();

		// An empty list gives false; because the list is sorted, a standard licence held next to a
		// higher-ranked one does not count.
		if (licensesDetailedListSorted.Count > 0)
		{
			LicenseDetailedInfo licenseInfo = licensesDetailedListSorted[0];

			if (licenseInfo.regtype == eTormeraRegisterTypes.eTormeraRegTypeStandard)
				return true;
		}

		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool IsGenericPremiumLicense()
	{
		List<LicenseDetailedInfo> licensesDetailedListSorted = null;

		licensesDetailedListSorted = this.getLicensesDetailedListSorted();

		if (licensesDetailedListSorted.Count > 0)
		{
			LicenseDetailedInfo licenseInfo = licensesDetailedListSorted[0];

			if (licenseInfo.regtype == eTormeraRegisterTypes.eTormeraRegTypePremium)
				return true;
		}

		return false;
	}

	public unsafe void registerLicenseChangeListener(IRSManagedLicenseManagerListener listener)
	{
		// Both sides get the same listener, so native notifications and ChangeViewFromBuyNowDialog
		// reach one object.
		m_pLicenseManager->m_licenseManagerListener = listener;
		licenseManagerListener = listener;
	}

	public unsafe void unregisterLicenseChangeListener()
	{
		m_pLicenseManager->m_licenseManagerListener = null;
		licenseManagerListener = null;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	private bool IsTVRecorderPlatinumLicense()
	{
		LicenseDetailedInfo licenseInfo = null;

		List<LicenseDetailedInfo> licensesDetailedListSorted = null;

		licenseInfo = null;
		licensesDetailedListSorted = this.getLicensesDetailedListSorted();

		if(licensesDetailedListSorted.Count > 0)
		{
			licenseInfo = licensesDetailedListSorted[0];
		
			if (licenseInfo.regtype == eTormeraRegisterTypes.eTormeraRegTypeTVRecorderPlatinum &&
				(int)licenseInfo.productid == (int)ProductIds.eTormeraProductRapidTVRecorder)
			{
				return true;
			}
		}

		return false;
	}
	
	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose(bool disposing)
	{
		// Both branches end in DisposeUnmanaged, because DisposeManaged only forwards to it.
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
