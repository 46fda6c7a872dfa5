/*
 * Declares an empty internal class in the SyvoNix namespace.
 */
namespace SyvoNix
{
    class RSTagLibUtils
    {
    }
}
