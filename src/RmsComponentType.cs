/*
 * Names the component kind passed to an Updater; Unknown is the default.
 */
namespace Brarovo.Deployment.Update
{
    public enum RmsComponentType
    {
        Unknown,
        Agent,
        Front,
        Office
    }
}
