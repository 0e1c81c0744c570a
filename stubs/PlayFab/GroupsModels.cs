// Stand-in for PlayFab's groups requests and results (PlayFab SDK, PlayFab.GroupsModels): the members the game reads or sets.
using PlayFab.SharedModels;

namespace PlayFab.GroupsModels
{
    public class EntityKey
    {
        public string Id;
        public string Type;
    }

    public class IsMemberRequest : PlayFabRequestCommon
    {
        public EntityKey Entity;
        public EntityKey Group;
    }

    public class IsMemberResponse
    {
        public bool IsMember;
    }
}
