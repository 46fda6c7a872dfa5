/*
 * Drives the component lifecycle. The constructor creates the kernel components, the interfaces
 * registry with its native manager, and native helpers. AddComponentDlls fills the component list,
 * and InitializeComponents gives each component the registry. Shutdown waits for the UDE session
 * task, closes profiling, uninitializes every component and disposes the features validator. The
 * class also builds the start-page link URL from config and license state, forwards tray calls to
 * its notifier when one exists, and sends license dialogs and listener registration to the
 * features validator.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Interop;

using TormeraComponents;
using ManagedInterfaces;
using PluginsManager;
using System.Windows.Threading;
using RSControls;
using BaseServices_NET;
using BaseServices_NET.Tormera;
using log4net;
using TormeraTray;
using RSControls.Notifications;
using BelsaTra.Utils;
using BelsaTra.Tormera;
using BelsaTra.Tormera.CrashHandler;
using ManagedConfig;

namespace SyvoNix
{
    public partial class ManagedKernel : SyvoNixBase, IRSManagedLicenseManagerListener
    {
        private bool m_tormeraExitInvokedForFailedCertificate = false;
        static bool certificateValidationFailedStatistiscSend = false;
        /// <summary>
        /// Supplies the features validator, the license manager, help-file copying and the built-in
        /// components.
        /// </summary>
        private KernelComponents kernel;

        /// <summary>
        /// Returned both as ITormeraInterfaces and as InterfacesCollector, and it carries the
        /// native manager pointer that GetTormeraManager reads.
        /// </summary>
        private TormeraInterfaces tormeraInterfacesImpl;

        /// <summary>
        /// Allocated on the native heap in the constructor; onFoldersListChange restarts its check
        /// through the bindings.
        /// </summary>
        unsafe CTormeraDiskSpaceChecker *m_pTormeraDiskSpaceChecker;

        unsafe CKernelConfigListener *m_pKernelConfigListener;
        unsafe CTormeraWpfWrapper *m_pWpfWrapper;

        unsafe HWND__* tormeraWpfWindowHwnd = null;

        unsafe CSystemWideFlag* m_pAppRunning;


        unsafe FilePathString* invalidTempFolder = null;
        bool invalidExportFolders = false;
        bool showSplashScreen = false;
        bool checkForCompatibilityMode = false;

        static string FIRST_START_PAGE_BASE_URL = @"http://vendor.example/extra/redirect/app_link.php?";       

        /// <summary>
        /// Created only by SetMainEnteredTime, so Shutdown and StartShowDialogInitProfiling require
        /// that call first.
        /// </summary>
        ProfilingHelper m_profilingHelper;

        unsafe CLanguageSupport* m_pLanguageSupport;

        unsafe CTormeraCmdLineParser* m_pCommandLine;

        TormeraTrayNotifier tormeraTrayNotifier = null;

        int m_ticksAtStartup;
        /// <summary>
        /// While true, StartUDESession starts no task, so startUdeTask stays null and Shutdown
        /// skips its wait.
        /// </summary>
        bool exitAfterCommandLineProcessing = false;
        Task startUdeTask;
        TormeraComponentsList tormeraComponentsList;
        TormeraWpfWindow tormeraWpfWindow;

        /// <summary>
        /// The registry must exist before its manager pointer is assigned from
        /// TormeraManagerImpl.Create, because the pointer is stored on that object.
        /// </summary>
        public unsafe ManagedKernel()
        {
            kernel = new KernelComponents();
            tormeraInterfacesImpl = new TormeraInterfaces(this);
            tormeraInterfacesImpl.m_pTormeraManagerImpl = TormeraManagerImpl.Create();
            tormeraComponentsList = new TormeraComponentsList();
            tormeraTrayNotifier = new TormeraTrayNotifier();
            tormeraWpfWindow = new TormeraWpfWindow();
            m_pTormeraDiskSpaceChecker = NativeHeap.New<CTormeraDiskSpaceChecker>();
        }

        /// <summary>
        /// Hands the interfaces registry to every registered component.
        /// </summary>
        public void InitializeComponents()
        {
            // Only components already in the list get the registry, so AddComponentDlls has to run
            // first.
            foreach (ITormeraComponent comp in tormeraComponentsList)
            {
                comp.getInterfaces(tormeraInterfacesImpl);
            }
        }

        public void Shutdown()
        {
            // Waiting first makes the UDE session start finish before any component is torn down.
            if (startUdeTask != null) startUdeTask.Wait();
            m_profilingHelper.NotifyShutdown();
            m_profilingHelper.Dispose();
            foreach (ITormeraComponent comp in tormeraComponentsList)
            {
                comp.uninitializeComponent();
            }
            // The features validator is disposed only after every component has been
            // uninitialized.
            kernel.featuresValidator.Dispose();
        }

        /// <summary>
        /// The new view is already in the config; restarting the app is the GUI's.
        /// </summary>
        public void onActiveViewChanged(TormeraViewType view, bool allowRestartApp)
        {
            TormeraViewImpl.CreateTormeraViewImpl();
            kernel.CopyHelpFiles(TormeraView.Instance.ActiveTormeraView);
        }

        void StartUDESessionImpl()
        {
            // Runs on the task that StartUDESession creates through TaskUtil.Exec, not on the
            // caller's thread.
            UDESession.Start();
        }

        public void SetMainEnteredTime(DateTime mainEnteredDateTime, int mainEnteredTicks)
        {
            m_profilingHelper = new ProfilingHelper(mainEnteredDateTime);
            m_ticksAtStartup = mainEnteredTicks;
        }

        public void StartUDESession() 
        {
            if (!exitAfterCommandLineProcessing) startUdeTask = TaskUtil.Exec("StartUDESession", StartUDESessionImpl);                
        }

        public void InitDPISettings()
        {
            GUIUtils.useWinXpStyleScaling = FunctionImports.IsWinXpStyleScalingNeeded();
        }

        public void AddComponentDlls(ICollection<ITormeraComponent> componentDlls)
        {
            // Kernel components go into the list before the supplied ones.
            kernel.AddKernelComponentsTo(tormeraComponentsList);
            foreach (ITormeraComponent comp in componentDlls)
            {
                tormeraComponentsList.AddComponent(comp);
            }
        }

        public unsafe void onFoldersListChange()
        {
            SyvoNixBindings.CTormeraDiskSpaceChecker_RestartDiskSpaceCheck(m_pTormeraDiskSpaceChecker);
        }       

        public void StartShowDialogInitProfiling()
        {       
            m_profilingHelper.StartShowDialogProfiling();
        }

        public override void DumpHeapAllocs(string header)
        {
        }

        unsafe void SetLanguageInDll(int moduleId)
        {
            SyvoNixBindings.TormeraManagerWpf_SetLanguage(tormeraInterfacesImpl.m_pTormeraManagerImpl, moduleId);
        }

        unsafe CSkinParsersManager* GetSPManager()
        {
            // Reinterprets the manager pointer at a fixed byte offset, so the result is only valid
            // while the native manager's memory layout stays the same.
            return (CSkinParsersManager*)((byte*)GetTormeraManager() + 12);
        }

        string Get_TabParam_for_Link_Url()
        {
            // Uses the lower-cased enum name, so a selection named Music gives "tab=music".
            return string.Format("tab={0}", MainWndStatus.Instance.CurrentTabSelection.ToString().ToLower());
        }

        string Get_VersionParam_for_Link_Url()
        {
            return string.Format("version={0}", typeof(ManagedKernel).Assembly.GetName().Version);
        }

        string Get_LanguageParam_for_Link_Url()
        {
            string s_LanguageParam = null;

            s_LanguageParam = CommonConfig.Instance.Language;
            // Only "de" and "en" pass through; any other value, null included, becomes "en", so
            // "fr" gives "lang=en".
            if (s_LanguageParam != @"de" && s_LanguageParam != @"en")
                s_LanguageParam = @"en";

            return string.Format("lang={0}", s_LanguageParam);
        }

        string Get_TopicParam_for_Link_Url(bool isStartPageRequest)
        {
            string s_Topic = null;

            if (isStartPageRequest)
            {
                s_Topic = @"start_page";
            }
            else
            {
                s_Topic = @"main_gui";
            }
            return string.Format("topic={0}", s_Topic);
        }

        string Get_TargetParam_for_Link_Url(bool isTutorialRequest)
        {
            string s_Target = null;

            if (isTutorialRequest)
            {
                s_Target = @"tutorial";
            }
            else
            {
                s_Target = @"whats_new";
            }

            return string.Format("target={0}", s_Target);
        }

        string Get_ProductIdParam_for_Link_Url()
        {
            // Sends the numeric value of the active view, not its name.
            return string.Format("productid={0}", (int)TormeraView.Instance.ActiveTormeraView);
        }

        string Get_RegTypeParam_for_Link_Url()
        {
            return string.Format("regtype={0}", kernel.featuresValidator.getMaxLicenseRegistration());
        }

        string Get_PartnerIDParam_for_Link_Url()
        {
            string s_PartnerID;

            // A null or empty partner id is sent as "partnerid=0".
            if (!string.IsNullOrEmpty(ConfigUpdate.Instance.PartnerId))
                s_PartnerID = string.Format("partnerid={0}", ConfigUpdate.Instance.PartnerId);
            else
                s_PartnerID = string.Format("partnerid={0}", 0);

            return s_PartnerID;
        }

        /// <summary>
        /// Builds the link from the base URL, which ends in "?", followed by "&amp;"-joined
        /// parameters; only the last parameter has no trailing "&amp;". The tab parameter appears
        /// only when this is not a start-page request. For a start-page tutorial request with
        /// language "fr" and no partner, the parameters are productid, version, topic=start_page,
        /// target=tutorial, lang=en, regtype and partnerid=0.
        /// </summary>
        string Get_FirstPageParams_for_Link_Url(bool isStartPageRequest, bool isTutorialRequest)
        {
            string sURL = null;

            // Extract the base URL
            sURL = FIRST_START_PAGE_BASE_URL;

            if (isStartPageRequest == false)
            {
                // Now add the extra parameter
                sURL += Get_TabParam_for_Link_Url();
                sURL += @"&";
            }

            // Add extra side related product ID
            sURL += Get_ProductIdParam_for_Link_Url();
            sURL += @"&";

            // Add app version
            sURL += Get_VersionParam_for_Link_Url();
            sURL += @"&";

            // Add topic
            sURL += Get_TopicParam_for_Link_Url(isStartPageRequest);
            sURL += @"&";

            // add redirect target
            sURL += Get_TargetParam_for_Link_Url(isTutorialRequest);
            sURL += @"&";

            // add language
            sURL += Get_LanguageParam_for_Link_Url();
            sURL += @"&";

            // add license type
            sURL += Get_RegTypeParam_for_Link_Url();
            sURL += @"&";

            // add partner ID
            sURL += Get_PartnerIDParam_for_Link_Url();


            return sURL;
        }

        private enum ePls_M3U_FileOpener { none, mop, rt };

       

        public override void applyNewLanguage()
        {
            kernel.CopyHelpFiles(TormeraView.Instance.ActiveTormeraView);
        }

        public override void ShowRadioStationsRestrictionsDialog()
        {
            // Without a WPF window the request is dropped quietly.
            if (tormeraWpfWindow == null) return;

            tormeraWpfWindow.showStationsRestrictionsDialog();
        }

        public override List<SkinFrameStrings> getAvailableSkinList()
        {
            return TormeraView.Instance.getAvailableSkinList();
        }

        public override List<ZoomFactorStrings> getZoomFactorList()
        {
            // Callers must handle null when no window exists; the cast throws if the window
            // returns a list of another type.
            if (tormeraWpfWindow == null) return null;

            return (List<ZoomFactorStrings>)tormeraWpfWindow.getZoomFactorList();
        }

        public override void ShowFilterSettingsAdvancedDialog()
        {
            if (null != tormeraWpfWindow)
            {
                tormeraWpfWindow.showFilterSettingsAdvancedDialog();
            }
        }

        public override ILicenseManager getLicenseManager()
        {
            return kernel.getLicenseManager();
        }

        unsafe TormeraManagerImpl* GetTormeraManager()
        {
            return  tormeraInterfacesImpl.m_pTormeraManagerImpl;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsTormeraNotifierRunning()
        {
            // Every notifier method below does nothing when no notifier exists, and this one
            // reports false.
            if (tormeraTrayNotifier != null)
            {
                return tormeraTrayNotifier.IsRunning();
            }
            return false;
        }
        public override void StartTormeraNotifier()
        {
            if (tormeraTrayNotifier != null)
            {
                tormeraTrayNotifier.StartTormeraTray(false);
            }
        }

        public override void OnTormeraNotifierReady(IntPtr hWnd)
        {
            if (tormeraTrayNotifier != null)
            {
                tormeraTrayNotifier.OnTormeraNotifierReady(hWnd);
            }
        }

        public override void StopTormeraNotifier()
        {
            if (tormeraTrayNotifier != null)
            {
                tormeraTrayNotifier.StopTormeraTray();
            }
        }

        public override void addTormeraNotifierListener(ITormeraNotifierListener listener)
        {
            if(tormeraTrayNotifier != null)
            {
                tormeraTrayNotifier.addListener(listener);
            }
        }

       

        public override void removeTormeraNotifierListener(ITormeraNotifierListener listener)
        {
            if (tormeraTrayNotifier != null)
            {
                tormeraTrayNotifier.removeListener(listener);
            }
        }

        /// <summary>
        /// Both accessors return the same registry object, so what components set through the
        /// collector is visible through the getters.
        /// </summary>
        public override ITormeraInterfaces GetTormeraInterfaces() {return tormeraInterfacesImpl;}
        public override InterfacesCollector GetTormeraInterfacesCollector() { return tormeraInterfacesImpl; }

        public override void OnPingWarning()
        {
            FunctionImports.OnPingWarning();
        }

        public override void OnPingError()
        {
            FunctionImports.OnPingError();
        }

        public override void setTormeraStateForCrashHandlerOnShutdown()
        {
            // Marks the shutdown state for the crash handler.
            FunctionImports.SetTormeraStateForCrashHandler(TormeraState.Shutdown);        
        }

        public override void registerLicenseManagerListener()
        {
            // Registers this kernel through its IRSManagedLicenseManagerListener implementation,
            // so view changes come back to onActiveViewChanged.
            kernel.featuresValidator.registerLicenseChangeListener(this);
        }

        public override void showLicenseDialogOnAppStart()
        {
            // true chooses the start-up dialog, and the app-end call below passes false.
            kernel.featuresValidator.ShowLicenseDialogOnAppStartOrExit(true);
        }

        public override void showLicenseDialogOnAppEnd()
        {
            kernel.featuresValidator.ShowLicenseDialogOnAppStartOrExit(false);
        }
        public override void showAppStartDialog_FromDialogAPI()
        {
            // Does the same as showLicenseDialogOnAppStart.
            kernel.featuresValidator.ShowLicenseDialogOnAppStartOrExit(true);
        }
    }

    

}
