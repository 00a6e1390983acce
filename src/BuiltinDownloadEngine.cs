namespace Brarovo.Deployment.Update
{
    public sealed class BuiltinDownloadEngine
    {
    }
}
