// Stand-in for the sign-in service, which is not part of this project: it signs nobody in.
using ManagedInterfaces;

public class TormeraLogin : ITormeraLogin { }

public class TormeraLogin2 : TormeraLogin
{
	public TormeraLogin2(ICommonConfig commonConfig)
	{
	}
}
