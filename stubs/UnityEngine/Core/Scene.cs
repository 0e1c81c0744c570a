// Stand-in for Unity's Scene (UnityEngine.SceneManagement): a loaded scene with its name and build index.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly int handleValue;
        private readonly string nameValue;
        private readonly int buildIndexValue;

        internal Scene(int handle, string name, int buildIndex)
        {
            handleValue = handle;
            nameValue = name;
            buildIndexValue = buildIndex;
        }

        public string name
        {
            get { return nameValue; }
        }

        public int buildIndex
        {
            get { return handleValue == 0 ? -1 : buildIndexValue; }
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.handleValue == rhs.handleValue;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.handleValue != rhs.handleValue;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.handleValue == handleValue;
        }

        public override int GetHashCode()
        {
            return handleValue;
        }
    }
}
