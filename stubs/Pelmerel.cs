// Stand-in for the partner's purchase check: it answers unpaid, and only a test's own call may set it.
namespace TormeraComponents
{
	public static class Pelmerel
	{
		public static bool IsFullVersion { get; internal set; }
	}
}
