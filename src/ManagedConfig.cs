/*
 * Session settings grouped into sections, each a static singleton with plain settable members, so
 * a value set in one place, by a test for example, is seen everywhere until it is set back.
 */
using System.Collections.Generic;

using ManagedInterfaces;
using BaseServices_NET.Tormera;

namespace ManagedConfig
{
	/// <summary>
	/// The settings are kept in memory for the session.
	/// </summary>
	public class CommonConfig : ICommonConfig
	{
		public static CommonConfig Instance = new CommonConfig();

		public int TormeraView { get; set; }
		public string Language { get; set; }
	}

	public class PodcastConfig
	{
		public static PodcastConfig Instance = new PodcastConfig();

		public bool IsSecondaryLanguageActive { get; set; }
	}

	public class LicenseManagerConfig
	{
		public static LicenseManagerConfig Instance = new LicenseManagerConfig();

		public bool ProductActivationForLicenseEdit { get; set; }
	}

	public class VisibleTabsConfig
	{
		public static VisibleTabsConfig Instance = new VisibleTabsConfig();

		/// <summary>
		/// A set, so hiding a tab twice keeps one entry; ResetToDefaults empties it, which makes
		/// every tab visible again.
		/// </summary>
		public HashSet<eMainWndTabs> HiddenTabs = new HashSet<eMainWndTabs>();

		public void ResetToDefaults()
		{
			HiddenTabs.Clear();
		}
	}

	public class ConfigUpdate
	{
		public static ConfigUpdate Instance = new ConfigUpdate();

		public string PartnerId { get; set; }
	}
}
