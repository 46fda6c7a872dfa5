/*
 * Acts as a registry of service interfaces. The constructor stores the kernel and nulls every
 * other slot, each set method fills one slot and each get method returns it unchanged, so a getter
 * gives null until its setter has run. getGlobalPlayerCLIHelper differs: on first call it builds a
 * helper from the native manager pointer and caches it. GlobalPlayerCLIHelper keeps the native
 * manager's global player pointer, or null when the manager pointer is zero.
 */
using System;

using ManagedConfig;
using NativeExports;
using Converter;
using CaptureCore;
using PostProcessing;
using ManagedInterfaces;
using Dialog_API;

namespace SyvoNix
{
	public class TormeraInterfaces : ITormeraInterfaces, InterfacesCollector
	{
		/// <summary>
		/// Native manager pointer; it stays null from the constructor until it is assigned
		/// elsewhere, and getTormeraManager returns it as IntPtr.
		/// </summary>
		public unsafe TormeraManagerImpl* m_pTormeraManagerImpl;

		/// <summary>
		/// The only slot the constructor fills with a caller-supplied value.
		/// </summary>
		public ISyvoNix syvoNixInterface;

		public IAutoRipper4TrackCutRealignmentManager autoRipperInterface4TrackCutRealignmentManager;

		public IPostProcessing postProcessingInterface;
		public ICaptureCoreManaged captureCoreManagedInterface;
		public IMusicOrganizerManaged musicOrganizerManaged;
		public IFeaturesValidator featuresValidatorInterface;
		public ILicenseManager licenseManagerInterface;
		public IGlobalPlayerCLIHelper gpCLIHelper;
		public ITormeraLogin tormeraLoginInterface;
		public IMediaDetector mediaDetector = null;

		public IConverterTrackCollectionAdder converterTrackCollectionAdder = null;

		public IConverterService converterService = null;

		public ISearchResultDownloader searchResultDownloaderInterface = null;

		public IAdaptiveStreamingJoiner adaptiveStreamingJoiner = null;
		
		public unsafe TormeraInterfaces(ISyvoNix kernel) 
		{
			syvoNixInterface = kernel;

			m_pTormeraManagerImpl = null;

			autoRipperInterface4TrackCutRealignmentManager = null;

			postProcessingInterface = null;
			captureCoreManagedInterface = null;
			musicOrganizerManaged = null;
			featuresValidatorInterface = null;
			licenseManagerInterface = null;
			gpCLIHelper = null;
			tormeraLoginInterface = null;
			converterTrackCollectionAdder = null;
			converterService = null;
			searchResultDownloaderInterface = null;
			adaptiveStreamingJoiner = null;

			mediaDetector = null;
		}

		public virtual unsafe IntPtr getTormeraManager()
		{
			// Gives IntPtr.Zero while the native pointer is still null.
			return (IntPtr)m_pTormeraManagerImpl;
		}

		public virtual ISyvoNix getSyvoNix()
		{
			return syvoNixInterface;
		}            
		
		/// <summary>
		/// Like the other plain getters, this returns null until the matching setter has stored a
		/// value.
		/// </summary>
		public virtual IAutoRipper4TrackCutRealignmentManager getAutoRipper4TrackCutRealignmentManager()
		{
			return autoRipperInterface4TrackCutRealignmentManager;
		}

		public virtual IPostProcessing getPostProcessing()
		{
			return postProcessingInterface;
		}

		public virtual ICaptureCoreManaged getCaptureCoreManaged()
		{
			return captureCoreManagedInterface;
		}

		public virtual IMusicOrganizerManaged getMusicOrganizerManaged()
		{
			return musicOrganizerManaged;
		}

		public virtual IFeaturesValidator getFeaturesValidator()
		{
			return featuresValidatorInterface;
		}

		public virtual ILicenseManager getLicenseManager()
		{
			return licenseManagerInterface;
		}

		public virtual IGlobalPlayerCLIHelper getGlobalPlayerCLIHelper()
		{
			// The helper is built once; later calls return the cached one even if
			// m_pTormeraManagerImpl changes afterwards, so it reflects the pointer at first use.
			if (gpCLIHelper == null)
			{
				GlobalPlayerCLIHelper cliHelper = new GlobalPlayerCLIHelper();
				// A zero manager pointer yields a helper whose global player is null.
				cliHelper.InitGlobalPlayer(getTormeraManager());
				gpCLIHelper = cliHelper;
			}
			return gpCLIHelper;
		}

		public virtual ITormeraLogin getTormeraLogin()
		{
			return tormeraLoginInterface;
		}

		public virtual IMediaDetector getMediaDetector()
		{
			return mediaDetector;
		}

		public virtual ISearchResultDownloader getSearchResultDownloader()
		{
			return searchResultDownloaderInterface;
		}
		
		public virtual IConverterTrackCollectionAdder getConverterTrackCollectionAdder()
		{
			return converterTrackCollectionAdder;
		}

		public virtual IConverterService getConverterService()
		{
			return converterService;
		}
		
		public virtual IAdaptiveStreamingJoiner getAdaptiveStreamingJoiner()
		{
			return adaptiveStreamingJoiner;
		}

		/// <summary>
		/// Setters overwrite any earlier value, and passing null empties the slot again.
		/// </summary>
		public virtual void setAutoRipper4TrackCutRealignmentManager(IAutoRipper4TrackCutRealignmentManager ripper)
		{
			autoRipperInterface4TrackCutRealignmentManager = ripper;
		}

		public virtual void setPostProcessing(IPostProcessing postProcessing)
		{
			postProcessingInterface = postProcessing;
		}

		public virtual void setCaptureCoreManaged(ICaptureCoreManaged captureCoreManaged)
		{
			captureCoreManagedInterface = captureCoreManaged;
		}
		
		public virtual void setMusicOrganizerManaged(IMusicOrganizerManaged musicOrganizerManaged)
		{
			this.musicOrganizerManaged = musicOrganizerManaged;
		}

		/// <summary>
		/// When filled through KernelComponents.getInterfaces, this slot and the licence manager
		/// slot hold the same object.
		/// </summary>
		public virtual void setFeaturesValidator(IFeaturesValidator featuresValidator)
		{
			featuresValidatorInterface = featuresValidator;
		}

		public virtual void setLicenseManager(ILicenseManager licenseManager)
		{
			licenseManagerInterface = licenseManager;
		}

		public virtual void setTormeraLogin(ITormeraLogin tormeraLogin)
		{
			tormeraLoginInterface = tormeraLogin;
		}

		public virtual void setMediaDetector(IMediaDetector mediaDetector)
		{
			this.mediaDetector = mediaDetector;
		}

		public virtual void setConverterTrackCollectionAdder(IConverterTrackCollectionAdder converterTrackCollectionAdder)
		{
			this.converterTrackCollectionAdder = converterTrackCollectionAdder;
		}
		
		public virtual void setConverterService(IConverterService converterService)
		{
			this.converterService = converterService;
		}

		public virtual void setSearchResultDownloader(ISearchResultDownloader searchResultDownloader)
		{
			this.searchResultDownloaderInterface = searchResultDownloader;
		}

		public virtual void setAdaptiveStreamingJoiner(IAdaptiveStreamingJoiner value)
		{
			this.adaptiveStreamingJoiner = value;
		}
	}

	class GlobalPlayerCLIHelper : IGlobalPlayerCLIHelper
	{
		unsafe IGlobalPlayer* m_pGlobalPlayer;

		public unsafe GlobalPlayerCLIHelper()
		{
			m_pGlobalPlayer = null;
		}

		public unsafe void InitGlobalPlayer(IntPtr tormeraManager)
		{
			// The IntPtr is reinterpreted directly, so it must be zero or a value obtained from
			// getTormeraManager.
			TormeraManagerImpl* pTormeraManager = (TormeraManagerImpl*)tormeraManager;
			// The global player pointer is copied once; later changes to the manager's field are
			// not seen here.
			m_pGlobalPlayer = pTormeraManager == null ? null : pTormeraManager->m_pGlobalPlayer;
		}
	}
}
