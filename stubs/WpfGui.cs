// Stand-in for the product's WPF GUI, which is not rebuilt: each dialog prints one line.
using System;
using System.Collections;
using System.Collections.Generic;

using ManagedInterfaces;
using TormeraComponents;
using Dialog_API;

public static class TormeraGUICallbacks
{
	public static void Action_ShowProductActivationDialog(LicenseEditDialogParams dialogParams, bool appStart)
	{
		Console.WriteLine("[dialog] product activation");
	}

	public static void Action_ShowLicenseEditDialog(LicenseEditDialogParams dialogParams)
	{
		Console.WriteLine("[dialog] licence edit");
	}

	public static void Action_ShowLicenseDialog(bool appStart)
	{
		Console.WriteLine("[dialog] licence dialog on app {0}", appStart ? "start" : "exit");
	}
}

/// <summary>
/// The main window of the GUI.
/// </summary>
public class TormeraWpfWindow
{
	public void showStationsRestrictionsDialog()
	{
		Console.WriteLine("[dialog] radio stations restrictions");
	}

	public void showFilterSettingsAdvancedDialog()
	{
		Console.WriteLine("[dialog] advanced filter settings");
	}

	public IList getZoomFactorList()
	{
		return new List<ZoomFactorStrings>();
	}
}

namespace Dialog_API
{
	public class DialogAPI
	{
		public static DialogAPI Instance = new DialogAPI();

		public void featureUnavailable(EnumTormeraFeatures feature)
		{
			Console.WriteLine("[dialog] feature unavailable: {0}", feature);
		}
	}
}

namespace RSControls
{
	public static class GUIUtils
	{
		public static bool useWinXpStyleScaling;
	}
}
