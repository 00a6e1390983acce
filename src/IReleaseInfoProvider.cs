/*
 * A source that lists release descriptions asynchronously, such as a manifest reader.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Deployment.Update
{
    public interface IReleaseInfoProvider
    {
        Task<IEnumerable<ReleaseInfo>> GetReleaseInfo();
    }
}
