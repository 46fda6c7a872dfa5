using System.Runtime.InteropServices;

public interface ITormeraNotifierRegistryMonitorCallback
{
    void OnRegistryValueChanged();
}

/// <summary>
/// U1 returns a one-byte bool to native code that calls this delegate.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal delegate bool InvokeFeatureActivationOnMainThreadDelegate(long data);

internal delegate void OnDiskSpaceNotificationDelegate(string message);

internal delegate void OnPlayerCommandDelegate(uint commandParamSize);

internal delegate void OnShowUpdateDialogDelegate();

internal delegate void OnShutdownDelegate();
