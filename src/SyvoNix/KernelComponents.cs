/*
 * Creates and holds kernel-level parts: a FeaturesValidator that serves as both validator and
 * licence manager, plus native help and job-section objects allocated on the native heap.
 * AddKernelComponentsTo puts the capture core, this object, encoding profiles and, outside TV
 * player builds, the plugins manager into the given list. getInterfaces then hands the validator,
 * the licence manager and a new login object to the collector.
 */
using System.Windows;
using TormeraComponents;
using ManagedConfig;

using ManagedInterfaces;
using NativeExports;

using boost;

namespace SyvoNix
{
	partial class KernelComponents : ITormeraComponent
	{
		public FeaturesValidator            featuresValidator;
		public unsafe CCOMediator*          m_pCOMediator;
		unsafe ITormeraManager*             tormeraManagerInterface;
		unsafe CFingerprintManager*         m_pFingerprintManager;
		unsafe CAutotagger*                 m_pAutotagger;
		unsafe CDriverOnDemandManager*      m_pDriverOnDemandManager;
		unsafe shared_ptr*                  m_pGlobalDownloaderSP;
		unsafe CTormeraHelp*                m_pTormeraHelp;

		PluginsManager.PluginsManagerComponent pluginsManagerComponent;

		EncodingProfiles.EncodingProfilesComponent encodingProfilesComponent;

		TormeraLogin tormeraLogin;

		ILicenseManager licenseManager;
		
		unsafe CJobSectionManager*          m_pJobSectionManager;

		public unsafe KernelComponents()
		{
			featuresValidator = new FeaturesValidator();
			// Because one object fills both roles, collectors receive the same instance as
			// validator and as licence manager.
			licenseManager = featuresValidator;
			m_pTormeraHelp = NativeHeap.New<CTormeraHelp>();
			m_pJobSectionManager = NativeHeap.New<CJobSectionManager>();
		}

		public unsafe void CopyHelpFiles(eTormeraViews view)
		{
			m_pTormeraHelp->copyHelpFiles(view);
		}

		unsafe void cleanupGlobalDownloader()
		{
			// The null check and reset let cleanup run more than once while deleting the shared
			// pointer only once.
			if (m_pGlobalDownloaderSP != null)
			{
				NativeHeap.Delete(m_pGlobalDownloaderSP);
				m_pGlobalDownloaderSP = null;
			}
		}
		
		public void AddKernelComponentsTo(TormeraComponentsList tormeraComponentsList)
		{
			tormeraComponentsList.AddComponent(new CaptureCore.CaptureCoreComponent());
			// The order of the AddComponent calls fixes the order of entries in the list.
			tormeraComponentsList.AddComponent(this);

			encodingProfilesComponent = new EncodingProfiles.EncodingProfilesComponent();
			tormeraComponentsList.AddComponent(encodingProfilesComponent);

			// In TV player builds pluginsManagerComponent stays null.
			if (!TormeraInfo.Instance.IsTormeraTVPlayer)
			{
				pluginsManagerComponent = new PluginsManager.PluginsManagerComponent();
				tormeraComponentsList.AddComponent(pluginsManagerComponent);
			}
		}

		public unsafe void onGuiLoaded(HWND__* mainWindowHwnd, uint showJobMsgId)
		{
			if (m_pJobSectionManager != null)
				m_pJobSectionManager->onGuiLoaded(mainWindowHwnd, showJobMsgId);
		}

		public override void getInterfaces(InterfacesCollector collector)
		{
			// Each call creates a new login object and replaces the one held from an earlier call.
			tormeraLogin = new TormeraLogin2(RSConfigWrapper.Instance.getCommonConfig());
			collector.setFeaturesValidator(featuresValidator);
			collector.setLicenseManager(licenseManager);
			collector.setTormeraLogin(tormeraLogin);
		}

		public override void uninitializeComponent()
		{
			cleanupGlobalDownloader();
		}

		public ILicenseManager getLicenseManager()
		{
			return licenseManager;
		}
	}
}
