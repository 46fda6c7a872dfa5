/*
 * Start installs the crash handlers and puts the config, view and licence-validator singletons in
 * place before it builds the kernel and runs its start-up steps. Main then shuts the kernel
 * straight down. The assembly attribute lets the tests call Start.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using SyvoNix;
using TormeraComponents;

[assembly: InternalsVisibleTo("Tests")]

static class Program
{
	/// <summary>
	/// Sets the kernel going; Main shuts it down again.
	/// </summary>
	internal static ManagedKernel Start()
	{
		SetupCrashHandlerManagedWrapper.InstallCrashHandlers();
		RSConfigWrapper.Instance = new TormeraConfigImpl();
		TormeraViewImpl.CreateTormeraViewImpl();
		LicenseValidatorImpl.CreateInstance();

		ManagedKernel managedKernel = new ManagedKernel();
		// The entry time must be set before StartShowDialogInitProfiling. The trace measures from
		// it, so a time two seconds back gives at least 2000 ms at shutdown.
		managedKernel.SetMainEnteredTime(DateTime.Now, Environment.TickCount);
		managedKernel.InitDPISettings();
		managedKernel.AddComponentDlls(new List<ITormeraComponent>());
		managedKernel.InitializeComponents();
		managedKernel.registerLicenseManagerListener();
		managedKernel.StartShowDialogInitProfiling();
		managedKernel.showLicenseDialogOnAppStart();
		managedKernel.StartTormeraNotifier();
		managedKernel.StartUDESession();
		return managedKernel;
	}

	internal static int Main()
	{
		ManagedKernel managedKernel = Start();
		managedKernel.StopTormeraNotifier();
		managedKernel.showLicenseDialogOnAppEnd();
		managedKernel.setTormeraStateForCrashHandlerOnShutdown();
		managedKernel.Shutdown();
		return 0;
	}
}
