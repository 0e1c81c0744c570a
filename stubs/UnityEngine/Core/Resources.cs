// Stand-in for Unity's Resources (UnityEngine): the assets the host registered by path (Host.RegisterResource).
namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return PlayerLoop.LoadResource(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return PlayerLoop.LoadResource(path) as T;
        }
    }
}
