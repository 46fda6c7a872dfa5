using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

using ManagedConfig;
using ManagedInterfaces;
using TormeraComponents;
using BaseServices_NET.Tormera;
using static ManagedInterfaces.EnumTormeraFeatures;
using static ManagedInterfaces.eTormeraRegisterTypes;

public class LicenceTests : KernelTest
{
	/// <summary>
	/// Fetched afresh from the kernel on each use.
	/// </summary>
	IFeaturesValidator Features => kernel.GetTormeraInterfaces().getFeaturesValidator();

	[Fact]
	public void FeatureChecksAskTheLicenceManagerInTheStandardBuild()
	{
		// With no licence a feature is refused and limited but still visible.
		Assert.False(Features.isFeatureAllowed(eTormeraFeatureMp3Encoder, false));
		Assert.True(Features.isFeatureLimited(eTormeraFeatureMp3Encoder));
		Assert.True(Features.isFeatureVisible(eTormeraFeatureMp3Encoder));
		Hold(eTormeraRegTypePremium);
		Assert.True(Features.isFeatureAllowed(eTormeraFeatureMp3Encoder, false));
		Assert.False(Features.isFeatureLimited(eTormeraFeatureMp3Encoder));
	}

	[Fact]
	public void EditionsOverruleTheLicenceManager()
	{
		Hold(eTormeraRegTypeStandard);
		TormeraInfo.Instance.IsTormeraTVRecorder = true;
		// The TV recorder edition hides the two features named in eTormeraDevices, although a
		// licence is held.
		Assert.False(Features.isFeatureVisible(eTormeraFeatureGlobalPlayer));
		Assert.False(Features.isFeatureVisible(eTormeraFeaturePodcastsRss));
		Assert.True(Features.isFeatureVisible(eTormeraFeatureVideoRecording));

		TormeraInfo.Instance.IsTormeraTVRecorder = false;
		TormeraInfo.Instance.IsPelmerelTVRecorder = true;
		// No licence is held now, so the answers come from the Pelmerel edition alone: video
		// recording is allowed, the MP3 encoder refused, and the AAC encoder hidden and not
		// limited.
		CRSLicenseManagerImpl.Licenses.Clear();
		Assert.True(Features.isFeatureAllowed(eTormeraFeatureVideoRecording, false));
		Assert.False(Features.isFeatureAllowed(eTormeraFeatureMp3Encoder, false));
		Assert.False(Features.isFeatureVisible(eTormeraFeatureAacEncoder));
		Assert.False(Features.isFeatureLimited(eTormeraFeatureAacEncoder));
		Assert.True(validator.IsDemoLicense());
		Assert.False(validator.IsLicenseContainingAbo());

		Pelmerel.IsFullVersion = true;
		// Once the partner's full version is bought, features are allowed without any licence.
		Assert.True(Features.isFeatureAllowed(eTormeraFeatureMp3Encoder, false));
		Assert.False(validator.IsDemoLicense());
	}

	[Fact]
	public void DemoCounterAndLimits()
	{
		// The counters survive from earlier tests, so the check is relative: a missing entry
		// counts as 0 and 3 is added.
		CRSLicenseManagerImpl.DemoCounters.TryGetValue(eTormeraFeatureVideoRecording, out int before);
		Features.incrementDemoCounter(eTormeraFeatureVideoRecording, 3, false);
		Assert.Equal(before + 3, CRSLicenseManagerImpl.DemoCounters[eTormeraFeatureVideoRecording]);

		// With no licence both limits are 0; once a licence is held both are -1, no limit. These
		// calls are silent, so nothing prints.
		Assert.Equal(0, Features.getFeatureTimeLimit(eTormeraFeatureVideoRecording, true));
		Assert.Equal(0, Features.getFeatureSizeLimit(eTormeraFeatureVideoRecording, true));
		Hold(eTormeraRegTypeStandard);
		Assert.Equal(-1, Features.getFeatureTimeLimit(eTormeraFeatureVideoRecording, true));
		Assert.Equal(-1, Features.getFeatureSizeLimit(eTormeraFeatureVideoRecording, true));

		// An empty list shows nothing.
		Assert.Equal("", Printed(() => Features.showFeatureTimeLimit(new List<EnumTormeraFeatures>())));
		string printed = Printed(() => Features.showFeatureTimeLimit(new List<EnumTormeraFeatures> { eTormeraFeatureMp3Encoder, eTormeraFeatureVideoRecording, eTormeraFeatureAacEncoder }));
		Assert.Contains("time limit of eTormeraFeatureVideoRecording", printed);
	}

	[Fact]
	public void LimitNotificationsShowTheFeatureOrTheHighestOfTheList()
	{
		Assert.Contains("feature unavailable: eTormeraFeatureAacEncoder", Printed(() => Features.onLimitExceeded(eTormeraFeatureAacEncoder)));
		string printed = Printed(() => Features.onLimitedMedia(new List<EnumTormeraFeatures> { eTormeraFeaturePodcastsRss, eTormeraFeatureMp3Encoder }));
		// A list shows one dialog for its highest feature; of these two it is PodcastsRss. An
		// empty list shows none.
		Assert.Contains("feature unavailable: eTormeraFeaturePodcastsRss", printed);
		Assert.Equal("", Printed(() => Features.onLimitedMedia(new List<EnumTormeraFeatures>())));
	}

	[Fact]
	public void LicenceEditDialogOrProductActivation()
	{
		ILicenseManager licenseManager = kernel.getLicenseManager();
		Assert.Contains("[dialog] licence edit", Printed(() => licenseManager.openEditLicenseDlg(null)));
		LicenseManagerConfig.Instance.ProductActivationForLicenseEdit = true;
		// The config flag turns the edit request into the product activation dialog;
		// KernelTest.Dispose clears the flag.
		Assert.Contains("[dialog] product activation", Printed(() => licenseManager.openEditLicenseDlg(null)));
	}

	[Fact]
	public void LicenceInformationFollowsTheTopLicence()
	{
		Assert.True(validator.IsDemoLicense());
		Assert.False(validator.IsStandard());
		Assert.False(validator.IsGenericPremiumLicense());
		Assert.Equal(0, validator.getMaxLicenseRegistration());

		Hold(eTormeraRegTypeStandard, eTormeraRegTypeTVRecorderPlatinum, eTormeraRegTypePremium);
		Assert.Equal(new[] { eTormeraRegTypeTVRecorderPlatinum, eTormeraRegTypePremium, eTormeraRegTypeStandard },
			validator.getLicensesDetailedListSorted().Select(licenseInfo => licenseInfo.regtype).ToArray());
		Assert.Equal((int)eTormeraRegTypeTVRecorderPlatinum, validator.getMaxLicenseRegistration());
		Assert.False(validator.IsDemoLicense());
		Assert.False(validator.IsLicenseContainingAbo());

		// Index 1 of the held list is the platinum licence, which leaves Standard and Premium, a
		// generic premium licence. The second removal at index 1 drops Premium and leaves
		// Standard.
		validator.removeLicense(1);
		Assert.True(validator.IsGenericPremiumLicense());
		validator.removeLicense(1);
		Assert.True(validator.IsStandard());
		Assert.False(validator.IsGenericPremiumLicense());
	}

	[Fact]
	public void ViewChangeFromBuyNowDialogReachesTheKernel()
	{
		CommonConfig.Instance.TormeraView = 1;
		VisibleTabsConfig.Instance.HiddenTabs.Add(eMainWndTabs.Radio);
		validator.ChangeViewFromBuyNowDialog(1, false);
		// View 1 is already set, so the hidden tab stays.
		Assert.Contains(eMainWndTabs.Radio, VisibleTabsConfig.Instance.HiddenTabs);

		string printed = Printed(() => validator.ChangeViewFromBuyNowDialog(2, false));
		Assert.Equal(2, CommonConfig.Instance.TormeraView);
		Assert.Empty(VisibleTabsConfig.Instance.HiddenTabs);
		Assert.Equal(eTormeraViews.eTormeraViewVideo, TormeraView.Instance.ActiveTormeraView);
		// A new view is stored in the config, empties the hidden tabs, becomes the active view and
		// gets its help files copied.
		Assert.Contains("help files copied for eTormeraViewVideo", printed);

		validator.unregisterLicenseChangeListener();
		// Once the listener is unregistered, the test expects the view change to throw
		// NullReferenceException.
		Assert.Throws<NullReferenceException>(() => validator.ChangeViewFromBuyNowDialog(3, false));
	}

	[Fact]
	public void LicenceDialogsShowForTheDemoLicenceOnly()
	{
		Assert.Contains("licence dialog on app start", Printed(kernel.showLicenseDialogOnAppStart));
		Assert.Contains("licence dialog on app start", Printed(kernel.showAppStartDialog_FromDialogAPI));
		Assert.Contains("licence dialog on app exit", Printed(kernel.showLicenseDialogOnAppEnd));
		Hold(eTormeraRegTypeStandard);
		// The licence dialogs show while only the demo licence applies; holding a standard licence
		// silences the start dialog.
		Assert.Equal("", Printed(kernel.showLicenseDialogOnAppStart));
	}
}
