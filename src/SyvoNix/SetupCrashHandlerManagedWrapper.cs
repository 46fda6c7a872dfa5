/*
 * Offers one static entry point that installs crash handlers through FunctionImports.
 */
namespace SyvoNix
{
    public class SetupCrashHandlerManagedWrapper
    {
        public static unsafe void InstallCrashHandlers()
        {
             FunctionImports.InstallCrashHandlers();
            
        }
    }
}
