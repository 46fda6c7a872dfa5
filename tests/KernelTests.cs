using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

using CaptureCore;
using EncodingProfiles;
using ManagedInterfaces;
using PluginsManager;
using RSControls;
using RSControls.Notifications;
using SyvoNix;
using TormeraComponents;
using TormeraTray;

public class KernelTests : KernelTest
{
	/// <summary>
	/// Empty; only its identity is checked when it is added and removed.
	/// </summary>
	class NotifierListener : ITormeraNotifierListener { }

	[Fact]
	public unsafe void ComponentsAreAddedInOrderAndGivenTheInterfaces()
	{
		// Field looks the name up by reflection. If the private field is renamed, GetField gives
		// null and the test fails with NullReferenceException, not at compile time.
		KernelComponents kernelComponents = Field<KernelComponents>(kernel, "kernel");
		// Order matters: the kernel's own components sit between CaptureCore and EncodingProfiles,
		// and the plugins manager comes last.
		Assert.Equal(new[] { typeof(CaptureCoreComponent), typeof(KernelComponents), typeof(EncodingProfilesComponent), typeof(PluginsManagerComponent) },
			Field<TormeraComponentsList>(kernel, "tormeraComponentsList").Select(component => component.GetType()).ToArray());

		ITormeraInterfaces interfaces = kernel.GetTormeraInterfaces();
		Assert.Same(kernelComponents.featuresValidator, interfaces.getFeaturesValidator());
		// One object serves as both the features validator and the licence manager.
		Assert.Same(kernelComponents.featuresValidator, interfaces.getLicenseManager());
		Assert.Same(kernel.getLicenseManager(), interfaces.getLicenseManager());
		Assert.IsType<TormeraLogin2>(interfaces.getTormeraLogin());
		Assert.Contains("[jobs] GUI loaded", Printed(() => kernelComponents.onGuiLoaded(null, 7)));
	}

	[Fact]
	public void TVPlayerBuildGetsNoPluginsManagerAndDllComponentsComeLast()
	{
		// Set before the second kernel is built and filled; KernelTest.Dispose clears it again.
		TormeraInfo.Instance.IsTormeraTVPlayer = true;
		ManagedKernel tvPlayerKernel = new ManagedKernel();
		EncodingProfilesComponent dllComponent = new EncodingProfilesComponent();
		tvPlayerKernel.AddComponentDlls(new List<ITormeraComponent> { dllComponent });

		TormeraComponentsList components = Field<TormeraComponentsList>(tvPlayerKernel, "tormeraComponentsList");
		// Three built-in components without the plugins manager, plus the one DLL component at
		// index 3.
		Assert.Equal(4, components.Count);
		Assert.Same(dllComponent, components[3]);
		Assert.DoesNotContain(components, component => component is PluginsManagerComponent);
	}

	[Fact]
	public void InterfacesRegistryKeepsWhatIsSetAndMakesThePlayerHelperOnce()
	{
		ITormeraInterfaces interfaces = kernel.GetTormeraInterfaces();
		Assert.Same(kernel, interfaces.getSyvoNix());
		Assert.Null(interfaces.getMediaDetector());
		// The registry hands back whatever was last set, null included.
		kernel.GetTormeraInterfacesCollector().setLicenseManager(null);
		Assert.Null(interfaces.getLicenseManager());

		IGlobalPlayerCLIHelper helper = interfaces.getGlobalPlayerCLIHelper();
		// Made on the first call; later calls return the same object.
		Assert.Same(helper, interfaces.getGlobalPlayerCLIHelper());
		Assert.NotEqual(IntPtr.Zero, interfaces.getTormeraManager());
	}

	[Fact]
	public void TrayNotifierIsStartedToldAndStopped()
	{
		TormeraTrayNotifier notifier = Field<TormeraTrayNotifier>(kernel, "tormeraTrayNotifier");
		Assert.True(kernel.IsTormeraNotifierRunning());
		kernel.OnTormeraNotifierReady((IntPtr)42);
		Assert.Equal((IntPtr)42, notifier.notifierHwnd);

		NotifierListener listener = new NotifierListener();
		kernel.addTormeraNotifierListener(listener);
		Assert.Contains(listener, notifier.listeners);
		kernel.removeTormeraNotifierListener(listener);
		Assert.Empty(notifier.listeners);

		// Wrapped in Printed only to keep the stub's line off the console.
		Printed(kernel.StopTormeraNotifier);
		Assert.False(kernel.IsTormeraNotifierRunning());
	}

	[Fact]
	public void MainWindowDialogs()
	{
		Assert.Contains("radio stations restrictions", Printed(kernel.ShowRadioStationsRestrictionsDialog));
		Assert.Contains("advanced filter settings", Printed(kernel.ShowFilterSettingsAdvancedDialog));
		Assert.Empty(kernel.getZoomFactorList());
	}

	[Fact]
	public void NewLanguageCopiesTheActiveViewsHelpFiles()
	{
		Assert.Contains("help files copied for " + TormeraView.Instance.ActiveTormeraView, Printed(kernel.applyNewLanguage));
	}

	[Fact]
	public void SkinListIsEmptyWithoutTheGui()
	{
		Assert.Empty(kernel.getAvailableSkinList());
	}

	[Fact]
	public void CrashHandlerAndPing()
	{
		Assert.Contains("[crash handler] installed", Printed(SetupCrashHandlerManagedWrapper.InstallCrashHandlers));
		Assert.Contains("ping warning", Printed(kernel.OnPingWarning));
		Assert.Contains("ping error", Printed(kernel.OnPingError));
		Assert.Contains("state Shutdown", Printed(kernel.setTormeraStateForCrashHandlerOnShutdown));
	}

	[Fact]
	public void UDESessionRunsAsATask()
	{
		// The wait runs inside Printed, so the session's line is written before the console output
		// is restored.
		Assert.Contains("[ude] session started", Printed(() => { kernel.StartUDESession(); Field<Task>(kernel, "startUdeTask").Wait(); }));
	}

	[Fact]
	public void DPISettingsFollowTheSystemCheck()
	{
		GUIUtils.useWinXpStyleScaling = true;
		kernel.InitDPISettings();
		// InitDPISettings overwrites the flag with the system check, which is false unless the
		// system is Windows below major version 6.
		Assert.False(GUIUtils.useWinXpStyleScaling);
	}

	[Fact]
	public void FoldersChangeRestartsTheDiskSpaceCheck()
	{
		Assert.Contains("[disk space] check restarted", Printed(kernel.onFoldersListChange));
	}

	[Fact]
	public void ShowDialogTraceIsTimedFromMainAndCompletedAtShutdown()
	{
		kernel.SetMainEnteredTime(DateTime.Now.AddSeconds(-2), Environment.TickCount);
		kernel.StartShowDialogInitProfiling();
		Match completed = Regex.Match(Printed(kernel.Shutdown), @"\[trace\] completed after (\d+) ms");
		// The entry time lies two seconds back, so the trace completed at shutdown must report at
		// least 2000 ms.
		Assert.True(completed.Success && int.Parse(completed.Groups[1].Value) >= 2000);
	}
}
