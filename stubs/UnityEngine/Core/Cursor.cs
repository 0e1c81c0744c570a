// Stand-in for Unity's Cursor (UnityEngine): the pointer lock state, kept as set.
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }
}
