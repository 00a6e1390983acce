// Stand-in for the WindowsIdentity extensions of the maker's framework assembly Brarovo.Framework.Common.
using System.Security.Principal;

namespace Brarovo.Framework.Common
{
    public static class WindowsIdentityExtensions
    {
        public static bool IsElevated(this WindowsIdentity identity) =>
            new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
    }
}
