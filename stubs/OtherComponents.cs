// Stand-ins for the components of other subsystems, which are assemblies of their own.
using TormeraComponents;

namespace CaptureCore
{
	public class CaptureCoreComponent : ITormeraComponent { }
}

namespace EncodingProfiles
{
	public class EncodingProfilesComponent : ITormeraComponent { }
}

namespace PluginsManager
{
	public class PluginsManagerComponent : ITormeraComponent { }
}
