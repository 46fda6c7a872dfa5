/*
 * Configuration tests, each run on a kernel freshly started by KernelTest. They cover the HTTP
 * proxy value, the choice of the starting view, and the config wrapper's sections and native
 * pointers.
 */
using System;
using Xunit;

using ManagedConfig;
using ManagedInterfaces;
using NativeExports;
using TormeraComponents;

public class ConfigTests : KernelTest
{
	[Fact]
	public void HttpProxyFollowsTheSystemSettingAndIsKeptAMinute()
	{
		// The environment is process-wide, so the original value is put back in finally for the
		// other tests.
		string systemProxy = Environment.GetEnvironmentVariable("http_proxy");
		try
		{
			Environment.SetEnvironmentVariable("http_proxy", "http://localhost:3128");
			ITormeraHttpProxy proxy = new TormeraHttpProxy();
			Assert.Equal("http://localhost:3128", proxy.getHttpProxyValue());
			Environment.SetEnvironmentVariable("http_proxy", null);
			// The variable is gone but the same proxy object still answers the old value, so it
			// keeps what it read. A new object reads the stub's empty string.
			Assert.Equal("http://localhost:3128", proxy.getHttpProxyValue());
			Assert.Equal("", new TormeraHttpProxy().getHttpProxyValue());
		}
		finally
		{
			Environment.SetEnvironmentVariable("http_proxy", systemProxy);
		}
	}

	[Fact]
	public void InstalledViewIsTheInstallersThenTheConfigsThenDefault()
	{
		CRSModuleBasedNativeExports.installerView = 3;
		CommonConfig.Instance.TormeraView = 1;
		TormeraViewImpl.CreateTormeraViewImpl();
		Assert.Equal(eTormeraViews.eTormeraViewRadio, TormeraView.Instance.ActiveTormeraView);
		// The installer's view is copied into the config and cleared to -1, so it applies only
		// once.
		Assert.Equal(3, CommonConfig.Instance.TormeraView);
		Assert.Equal(-1, CRSModuleBasedNativeExports.getRSInstallerView());

		CommonConfig.Instance.TormeraView = 2;
		TormeraViewImpl.CreateTormeraViewImpl();
		Assert.Equal(eTormeraViews.eTormeraViewVideo, TormeraView.Instance.ActiveTormeraView);

		// 99 is no eTormeraViews value, so the default view is used and the config is set back to
		// 0.
		CommonConfig.Instance.TormeraView = 99;
		TormeraViewImpl.CreateTormeraViewImpl();
		Assert.Equal(eTormeraViews.eTormeraViewDefault, TormeraView.Instance.ActiveTormeraView);
		Assert.Equal(0, CommonConfig.Instance.TormeraView);
	}

	[Fact]
	public void ConfigSectionsAreMadeOnceAndPointersLastUntilDispose()
	{
		RSConfigWrapper config = RSConfigWrapper.Instance;
		Assert.Same(CommonConfig.Instance, config.getCommonConfig());
		Assert.Same(config.getAutoRipConfig(), config.getAutoRipConfig());
		Assert.Same(config.getCaptureBackendConfig(), config.getCaptureBackendConfig());
		Assert.Same(config.getCaptureAudioConfig(), config.getCaptureAudioConfig());
		Assert.Same(config.getCaptureVideoConfig(), config.getCaptureVideoConfig());
		Assert.Same(config.getPodcastConfig(), config.getPodcastConfig());
		config.getPodcastConfig().IsSecondaryLanguageActive = true;
		// The wrapper's podcast section is the ManagedConfig singleton, so a change made through
		// one shows in the other.
		Assert.True(ManagedConfig.PodcastConfig.Instance.IsSecondaryLanguageActive);

		Assert.NotEqual(IntPtr.Zero, config.getUnmanagedRSConfig());
		Assert.NotEqual(IntPtr.Zero, config.getUnmanagedModuleInfo());
		config.Dispose();
		Assert.Equal(IntPtr.Zero, config.getUnmanagedRSConfig());
		Assert.Equal(IntPtr.Zero, config.getUnmanagedModuleInfo());
		// A second Dispose must not throw. The next test's Program.Start puts a new wrapper into
		// the shared Instance.
		config.Dispose();
	}
}
