/*
 * Abstract access to the config sections and the native config pointers. Instance is null until
 * Program.Start sets it; the tests expect each getter to return the same object every time and
 * both pointers to be zero after Dispose.
 */
using System;

using ManagedInterfaces;

public abstract class RSConfigWrapper
{
	public static RSConfigWrapper Instance;

	public abstract ICommonConfig getCommonConfig();
	public abstract IAutoRipConfig getAutoRipConfig();
	public abstract IPodcastConfig getPodcastConfig();
	public abstract ICaptureBackendConfig getCaptureBackendConfig();
	public abstract ICaptureAudioConfig getCaptureAudioConfig();
	public abstract ICaptureVideoConfig getCaptureVideoConfig();
	public abstract IntPtr getUnmanagedRSConfig();
	public abstract IntPtr getUnmanagedModuleInfo();
	public abstract void Dispose();
}
