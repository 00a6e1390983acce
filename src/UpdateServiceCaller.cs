using System;
using System.Threading.Tasks;

namespace Brarovo.Deployment.Update
{
    public static class UpdateServiceCaller
    {
        public static Task<(bool success, RunApplicationResult result)> TryInvokeAsync(string fileName, string arguments) => throw new NotImplementedException();
    }
}
