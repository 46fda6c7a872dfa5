using System;
using System.IO;
using System.Reflection;

using ManagedConfig;
using ManagedInterfaces;
using SyvoNix;
using TormeraComponents;

/// <summary>
/// Starts the kernel as Program.Main does; afterwards shuts it down and takes back what a test set.
/// </summary>
public abstract class KernelTest : IDisposable
{
	internal ManagedKernel kernel;
	internal FeaturesValidator validator;

	protected KernelTest()
	{
		Printed(() => kernel = Program.Start());
		validator = (FeaturesValidator)kernel.GetTormeraInterfaces().getFeaturesValidator();
	}

	public void Dispose()
	{
		CRSLicenseManagerImpl.Licenses.Clear();
		Pelmerel.IsFullVersion = false;
		TormeraInfo.Instance.IsTormeraTVRecorder = TormeraInfo.Instance.IsPelmerelTVRecorder = TormeraInfo.Instance.IsTormeraTVPlayer = false;
		LicenseManagerConfig.Instance.ProductActivationForLicenseEdit = false;
		Printed(() => kernel.Shutdown());
	}

	internal static void Hold(params eTormeraRegisterTypes[] regtypes)
	{
		foreach (eTormeraRegisterTypes regtype in regtypes)
			CRSLicenseManagerImpl.Licenses.Add(new LicenseDetailedInfo { regtype = regtype });
	}

	/// <summary>
	/// Runs the action and returns what the stand-ins printed meanwhile.
	/// </summary>
	internal static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { action(); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	internal static T Field<T>(object owner, string name)
	{
		return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}
}
