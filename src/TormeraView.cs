using Dialog_API;
using ManagedConfig;
using System.Windows;

using TormeraComponents;

class TormeraViewImpl : TormeraView
{
	public static void CreateTormeraViewImpl()
	{
		Instance = new TormeraViewImpl();
	}

	private eTormeraViews viewType;

	public TormeraViewImpl()
	{
		viewType = (eTormeraViews)VerifyCurrentInstalledView();
	}

	public override eTormeraViews ActiveTormeraView
	{
		get { return viewType; }
	}

	/// <summary>
	/// The installer view wins over the stored config view, and 0 is used when neither passes
	/// validateView.
	/// </summary>
	private int VerifyCurrentInstalledView()
	{
		int result = 0;

		int viewFromInstaller = (int)NativeExports.CRSModuleBasedNativeExports.getRSInstallerView();
		int viewFromConfig = CommonConfig.Instance.TormeraView;

		if (NativeExports.CRSModuleBasedNativeExports.validateView(viewFromInstaller))
		{
			result = viewFromInstaller;
		}
		else if (NativeExports.CRSModuleBasedNativeExports.validateView(viewFromConfig))
		{
			result = viewFromConfig;
		}

		// we will write the view from the installer (or a fallback to) to the config
		// and use it within the session
		CommonConfig.Instance.TormeraView = result;

		// now clear out the records from the installer
		NativeExports.CRSModuleBasedNativeExports.clearInstallerViewEntry();

		return result;
	}

	
};

class LicenseValidatorImpl : LicenseValidator
{
	public static void CreateInstance()
	{
		Instance = new LicenseValidatorImpl();
	}
}
