// Stand-in for PlayFab's PlayFabGroupsAPI (PlayFab SDK): group membership from the title file's groups (members listed by PlayFabId); the answer comes on a later frame.
using System;
using System.Collections.Generic;
using PlayFab.GroupsModels;

namespace PlayFab
{
    public static class PlayFabGroupsAPI
    {
        public static void IsMember(IsMemberRequest request, Action<IsMemberResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabAuthenticationContext context = request.AuthenticationContext ?? PlayFabClientAPI.Context;
            Backend.Answer("/Group/IsMember", PlayFabSettings.TitleId, () =>
            {
                Backend.CheckEntity(context);
                GroupEntry group = Backend.Title.Groups.Find(g => g.Id == request.Group?.Id);
                if (group == null)
                {
                    throw new BackendError(PlayFabErrorCode.GroupNotFound, "Group not found");
                }
                Account account = Backend.Accounts.Find(a => request.Entity != null && request.Entity.Type == Account.EntityType && a.EntityId == request.Entity.Id);
                return new IsMemberResponse { IsMember = account != null && group.Members.Contains(account.PlayFabId) };
            }, resultCallback, errorCallback);
        }
    }
}
