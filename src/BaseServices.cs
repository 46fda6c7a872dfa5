/*
 * Small shared types: the selected main-window tab, device numbers taken from feature values, a
 * pick of the highest feature in a list, dialog parameters that carry a features validator, a
 * helper that runs an action on the thread pool, and the crash-handler state used at shutdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ManagedInterfaces;

namespace BaseServices_NET.Tormera
{
	public enum eMainWndTabs { Library, Radio, Podcasts, Recorder }

	public class MainWndStatus
	{
		public static MainWndStatus Instance = new MainWndStatus();

		public eMainWndTabs CurrentTabSelection { get; set; }
	}
}

namespace BaseServicesNet
{
	public enum eTormeraDevices
	{
		eTormeraDeviceGlobalPlayerInCommandClient = EnumTormeraFeatures.eTormeraFeatureGlobalPlayer,
		eTormeraDevicePodcastsRss = EnumTormeraFeatures.eTormeraFeaturePodcastsRss
	}

	public class FeatureLimitations
	{
		public static FeatureLimitations Instance = new FeatureLimitations();

		public EnumTormeraFeatures getMaxFeatureFromVector(List<EnumTormeraFeatures> featuresList)
		{
			// Compares the enums' underlying numbers. An empty list makes Max throw
			// InvalidOperationException and a null list throws ArgumentNullException, so callers
			// must pass at least one feature.
			return featuresList.Max();
		}
	}
}

namespace Dialog_API
{
	public class LicenseEditDialogParams
	{
		public IFeaturesValidator featuresValidator;

		public LicenseEditDialogParams(IFeaturesValidator featuresValidator)
		{
			this.featuresValidator = featuresValidator;
		}
	}
}

namespace BelsaTra.Utils
{
	public static class TaskUtil
	{
		public static Task Exec(string name, Action action)
		{
			return Task.Run(action);
		}
	}
}

namespace BelsaTra.Tormera.CrashHandler
{
	public enum TormeraState { Shutdown }
}
