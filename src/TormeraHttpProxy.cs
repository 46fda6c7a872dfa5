/*
 * Keeps the system HTTP proxy string and its parsed URI, reading them again from the native export
 * at most once a minute. The check runs in the constructor and on each getHttpProxyValue call;
 * credentials are stored as set.
 */
using System;
using System.Net;

using ManagedInterfaces;
using NativeExports;

public partial class TormeraHttpProxy : ITormeraHttpProxy
{
	ICredentials credentials;
	string currentTormeraProxyString;
	Uri currentTormeraProxyUri;
	int requestsCounter;
	ulong lastProxyCheck;

	public TormeraHttpProxy()
	{
		credentials = null;
		requestsCounter = 0;
		currentTormeraProxyString = "";
		currentTormeraProxyUri = null;
		lastProxyCheck = 0;

		EnsureProxyIsRecentEnough();
	}

	/// <summary>
	/// The system's proxy is read again when it is a minute old.
	/// </summary>
	void EnsureProxyIsRecentEnough()
	{
		// Milliseconds counted from DateTime's zero point, so the value is never 0 for a current
		// time.
		ulong now = (ulong)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond);
		// A zero lastProxyCheck forces the first read; after a check at time t, t + 59999 reuses
		// the value and t + 60000 reads again.
		if (lastProxyCheck == 0 || now - lastProxyCheck >= 60000)
		{
			currentTormeraProxyString = CRSModuleBasedNativeExports.getSystemHttpProxy();
			// If the string is not an absolute URI, TryCreate leaves the URI null while the raw
			// string is still returned.
			Uri.TryCreate(currentTormeraProxyString, UriKind.Absolute, out currentTormeraProxyUri);
			lastProxyCheck = now;
		}
	}

	public virtual ICredentials Credentials
	{
		get
		{
			return credentials;
		}
		set
		{
			credentials = value;
		}
	}
	
	public virtual string getHttpProxyValue()
	{
		EnsureProxyIsRecentEnough();
		return currentTormeraProxyString;
	}
};
