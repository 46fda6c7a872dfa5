/*
 * Declares the shared contracts that connect the kernel and its components: delegates shaped for
 * interop, enums for features, views and license types, and the service interfaces.
 * ITormeraInterfaces is the side that hands each service out, and InterfacesCollector is the side
 * through which services are registered. ManagedKernel returns a single TormeraInterfaces object
 * for both. Many service interfaces here are empty, so they carry only a type identity that
 * getters and setters can pass around.
 */
using System.Runtime.InteropServices;

public interface ITormeraNotifierRegistryMonitorCallback
{
    void OnRegistryValueChanged();
}

/// <summary>
/// The bool result is marshalled as a single byte, so the unmanaged side must read a one-byte
/// boolean rather than a four-byte BOOL.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal delegate bool InvokeFeatureActivationOnMainThreadDelegate(long data);

internal delegate void OnDiskSpaceNotificationDelegate(string message);

internal delegate void OnPlayerCommandDelegate(uint commandParamSize);

internal delegate void OnShowUpdateDialogDelegate();

internal delegate void OnShutdownDelegate();

namespace ManagedInterfaces
{
    using System.Collections.Generic;
    using System.Net;
    using Dialog_API;
    using Converter;
    using CaptureCore;
    using PostProcessing;

    public enum EnumTormeraFeatures
    {
        /// <summary>
        /// Zero means no feature, and later members number themselves in order, so Mp3Encoder is 1
        /// and VideoRecording is 5; inserting a member shifts every value after it.
        /// </summary>
        eTormeraFeatureNone = 0,
        eTormeraFeatureMp3Encoder,
        eTormeraFeatureAacEncoder,
        eTormeraFeatureGlobalPlayer,
        eTormeraFeaturePodcastsRss,
        eTormeraFeatureVideoRecording
    }

    /// <summary>
    /// Implicit numbering gives Default 0, Music 1, Video 2 and Radio 3.
    /// </summary>
    public enum TormeraViewType { eTormeraViewTypeDefault = 0, eTormeraViewTypeMusic, eTormeraViewTypeVideo, eTormeraViewTypeRadio }

    /// <summary>
    /// None is 0, and Standard, Premium and TVRecorderPlatinum follow as 1, 2 and 3.
    /// </summary>
    public enum eTormeraRegisterTypes { eTormeraRegTypeNone = 0, eTormeraRegTypeStandard, eTormeraRegTypePremium, eTormeraRegTypeTVRecorderPlatinum }

    /// <summary>
    /// Its only member is pinned to 1 explicitly.
    /// </summary>
    public enum ProductIds { eTormeraProductRapidTVRecorder = 1 }

    /// <summary>
    /// Plain data holder with public fields and no validation, pairing a registration type with a
    /// numeric product id.
    /// </summary>
    public class LicenseDetailedInfo
    {
        public eTormeraRegisterTypes regtype;
        public int productid;
    }

    /// <summary>
    /// Each feature query takes an EnumTormeraFeatures value; several calls add a flag that chooses
    /// between a dialog and a silent result.
    /// </summary>
    public interface IFeaturesValidator
    {
        bool isFeatureAllowed(EnumTormeraFeatures feature, bool showLicenseDlg);
        bool isFeatureVisible(EnumTormeraFeatures feature);
        bool isFeatureLimited(EnumTormeraFeatures feature);
        void incrementDemoCounter(EnumTormeraFeatures feature, int value, bool showLicenseDlg);
        int getFeatureTimeLimit(EnumTormeraFeatures feature, bool silent);
        void showFeatureTimeLimit(List<EnumTormeraFeatures> featuresList);
        int getFeatureSizeLimit(EnumTormeraFeatures feature, bool silent);
        void onLimitExceeded(EnumTormeraFeatures feature);
        void onLimitedMedia(List<EnumTormeraFeatures> featuresList);
    }

    /// <summary>
    /// ManagedKernel.getLicenseManager passes on the instance that its KernelComponents returns.
    /// </summary>
    public interface ILicenseManager
    {
        void openEditLicenseDlg(LicenseEditDialogParams dialogParams);
        void removeLicense(int serialNumberIndex);
        bool IsLicenseContainingAbo();
        void ChangeViewFromBuyNowDialog(int newView, bool allowRestartApp);
        bool IsDemoLicense();
        bool IsStandard();
        bool IsGenericPremiumLicense();
    }

    /// <summary>
    /// ManagedKernel implements this interface and registers itself with the features validator, so
    /// view changes reach its onActiveViewChanged.
    /// </summary>
    public interface IRSManagedLicenseManagerListener
    {
        void onActiveViewChanged(TormeraViewType view, bool allowRestartApp);
    }

    /// <summary>
    /// Pairs settable credentials with a getter that returns the proxy setting as a string.
    /// </summary>
    public interface ITormeraHttpProxy
    {
        ICredentials Credentials { get; set; }
        string getHttpProxyValue();
    }

    public interface IPodcastConfig
    {
        bool IsSecondaryLanguageActive { get; set; }
    }

    /// <summary>
    /// getTormeraManager returns a raw IntPtr, while every other getter returns a managed
    /// interface.
    /// </summary>
    public interface ITormeraInterfaces
    {
        System.IntPtr getTormeraManager();
        ISyvoNix getSyvoNix();
        IAutoRipper4TrackCutRealignmentManager getAutoRipper4TrackCutRealignmentManager();
        IPostProcessing getPostProcessing();
        ICaptureCoreManaged getCaptureCoreManaged();
        IMusicOrganizerManaged getMusicOrganizerManaged();
        IFeaturesValidator getFeaturesValidator();
        ILicenseManager getLicenseManager();
        IGlobalPlayerCLIHelper getGlobalPlayerCLIHelper();
        ITormeraLogin getTormeraLogin();
        IMediaDetector getMediaDetector();
        ISearchResultDownloader getSearchResultDownloader();
        IConverterTrackCollectionAdder getConverterTrackCollectionAdder();
        IConverterService getConverterService();
        IAdaptiveStreamingJoiner getAdaptiveStreamingJoiner();
    }

    /// <summary>
    /// Holds setters for twelve of the fifteen services that ITormeraInterfaces exposes; the
    /// tormera manager, ISyvoNix and IGlobalPlayerCLIHelper cannot be set through it.
    /// </summary>
    public interface InterfacesCollector
    {
        void setAutoRipper4TrackCutRealignmentManager(IAutoRipper4TrackCutRealignmentManager ripper);
        void setPostProcessing(IPostProcessing postProcessing);
        void setCaptureCoreManaged(ICaptureCoreManaged captureCoreManaged);
        void setMusicOrganizerManaged(IMusicOrganizerManaged musicOrganizerManaged);
        void setFeaturesValidator(IFeaturesValidator featuresValidator);
        void setLicenseManager(ILicenseManager licenseManager);
        void setTormeraLogin(ITormeraLogin tormeraLogin);
        void setMediaDetector(IMediaDetector mediaDetector);
        void setConverterTrackCollectionAdder(IConverterTrackCollectionAdder converterTrackCollectionAdder);
        void setConverterService(IConverterService converterService);
        void setSearchResultDownloader(ISearchResultDownloader searchResultDownloader);
        void setAdaptiveStreamingJoiner(IAdaptiveStreamingJoiner value);
    }

    /// <summary>
    /// These interfaces declare no members, so they serve only as typed handles for the registry
    /// getters and setters.
    /// </summary>
    public interface ISyvoNix { }
    public interface ICommonConfig { }
    public interface IAutoRipConfig { }
    public interface ICaptureBackendConfig { }
    public interface ICaptureAudioConfig { }
    public interface ICaptureVideoConfig { }
    public interface IGlobalPlayerCLIHelper { }
    public interface ITormeraLogin { }
    public interface IMediaDetector { }
    public interface ISearchResultDownloader { }
    public interface IAdaptiveStreamingJoiner { }
    public interface IMusicOrganizerManaged { }
    public interface IAutoRipper4TrackCutRealignmentManager { }
}

namespace Converter
{
    /// <summary>
    /// Both converter contracts are empty and act only as typed handles.
    /// </summary>
    public interface IConverterService { }
    public interface IConverterTrackCollectionAdder { }
}

namespace CaptureCore
{
    /// <summary>
    /// Empty contract used as a typed handle by the registry.
    /// </summary>
    public interface ICaptureCoreManaged { }
}

namespace PostProcessing
{
    /// <summary>
    /// Empty contract used as a typed handle by the registry.
    /// </summary>
    public interface IPostProcessing { }
}

namespace RSControls.Notifications
{
    /// <summary>
    /// Empty listener type that ManagedKernel passes on to the tray notifier.
    /// </summary>
    public interface ITormeraNotifierListener { }
}
