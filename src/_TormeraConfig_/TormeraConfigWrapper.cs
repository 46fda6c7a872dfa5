/*
 * Gives access to configuration. TormeraConfigImpl allocates three native objects in its
 * constructor, frees them together on disposal and exposes the first two as IntPtr. Each managed
 * config wrapper is created on first request and the same instance is returned after that.
 * PodcastConfig forwards its one property to the shared ManagedConfig.PodcastConfig.Instance, and
 * the other four config classes have no members.
 */
using System;
using System.Runtime.ExceptionServices;

using ManagedInterfaces;
using _TormeraConfig_;

namespace _TormeraConfig_
{
	class PodcastConfig : IPodcastConfig, IDisposable
	{
		public PodcastConfig()
		{
		}

		private void DisposeManaged()
		{
		}

		public bool IsSecondaryLanguageActive
		{
			get
			{
				// Holds no state of its own, so every instance reads and writes the one shared
				// setting.
				return ManagedConfig.PodcastConfig.Instance.IsSecondaryLanguageActive;
			}
			set
			{
				ManagedConfig.PodcastConfig.Instance.IsSecondaryLanguageActive = value;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeManaged();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	};

	class AutoRipConfig : IAutoRipConfig { }
	class CaptureBackendConfig : ICaptureBackendConfig { }
	class CaptureAudioConfig : ICaptureAudioConfig { }
	class CaptureVideoConfig : ICaptureVideoConfig { }
}

public partial class TormeraConfigImpl : RSConfigWrapper, IDisposable
{
	unsafe RSConfig*                m_pRSConfig;
	unsafe CRSModule*               m_pModuleInfo;

	ICommonConfig                   commonConfig;
	IAutoRipConfig                  m_autoRipConfig;
	IPodcastConfig                  m_podcastConfig;
	ICaptureBackendConfig           m_captureBackendConfig;
	ICaptureAudioConfig             m_captureAudioConfig;
	ICaptureVideoConfig             m_captureVideoConfig;
	unsafe CDummyRSConfigListener*  m_pListener;

	public unsafe TormeraConfigImpl()
	{
		// The common config is the shared singleton, not an object owned by this instance.
		commonConfig = ManagedConfig.CommonConfig.Instance;
		m_pRSConfig = NativeHeap.New<RSConfig>();
		m_pModuleInfo = NativeHeap.New<CRSModule>();
		m_pListener = NativeHeap.New<CDummyRSConfigListener>();
	}

	~TormeraConfigImpl()
	{
		Dispose(false);
	}

	private void DisposeManaged()
	{
		DisposeUnmanaged();
	}

	private unsafe void DisposeUnmanaged()
	{
		// Only m_pRSConfig is tested because all three pointers are allocated together and freed
		// and nulled together, which makes a second disposal a no-op.
		if (m_pRSConfig != null)
		{
			NativeHeap.Delete(m_pRSConfig);
			NativeHeap.Delete(m_pModuleInfo);
			NativeHeap.Delete(m_pListener);
			m_pRSConfig = null;
			m_pModuleInfo = null;
			m_pListener = null;
		}
	}

	public override ICommonConfig getCommonConfig()
	{
		return commonConfig;
	}

	public override IAutoRipConfig getAutoRipConfig()
	{
		// Created on the first request and then reused, so callers share one instance per config
		// kind.
		if (m_autoRipConfig == null)
		{
			m_autoRipConfig = new AutoRipConfig();
		}
		return m_autoRipConfig;
	}

	public override IPodcastConfig getPodcastConfig()
	{
		if (m_podcastConfig == null)
		{
			m_podcastConfig = new PodcastConfig();
		}
		return m_podcastConfig;
	}

	public override ICaptureBackendConfig getCaptureBackendConfig()
	{
		if (m_captureBackendConfig == null)
		{
			m_captureBackendConfig = new CaptureBackendConfig();
		}
		return m_captureBackendConfig;
	}

	public override ICaptureAudioConfig getCaptureAudioConfig()
	{
		if (m_captureAudioConfig == null)
		{
			m_captureAudioConfig = new CaptureAudioConfig();
		}
		return m_captureAudioConfig;
	}

	public override ICaptureVideoConfig getCaptureVideoConfig()
	{
		if (m_captureVideoConfig == null)
		{
			m_captureVideoConfig = new CaptureVideoConfig();
		}
		return m_captureVideoConfig;
	}

	public unsafe override IntPtr getUnmanagedRSConfig()
	{
		// The address stays valid only until disposal deletes it, so callers must not keep it past
		// Dispose.
		return (IntPtr) m_pRSConfig;
	}

	public unsafe override IntPtr getUnmanagedModuleInfo()
	{
		return (IntPtr) m_pModuleInfo;
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			DisposeManaged();
		}
		else
		{
			DisposeUnmanaged();
		}
	}

	/// <summary>
	/// Sealed, so subclasses can change disposal only through Dispose(bool).
	/// </summary>
	public sealed override void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
