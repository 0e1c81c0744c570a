// Stand-in for PlayFab's PlayFabServerAPI (PlayFab SDK): title internal data and player statistics against the in-process backend (the title's own calls: no player sign-in); answers come on a later frame.
using System;
using System.Collections.Generic;
using PlayFab.ServerModels;

namespace PlayFab
{
    public static class PlayFabServerAPI
    {
        public static void SetTitleInternalData(SetTitleDataRequest request, Action<SetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Server/SetTitleInternalData", PlayFabSettings.TitleId, () =>
            {
                if (string.IsNullOrEmpty(request.Key))
                {
                    throw new BackendError(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                }
                if (request.Value == null)
                {
                    Backend.Title.TitleInternalData.Remove(request.Key);
                }
                else
                {
                    Backend.Title.TitleInternalData[request.Key] = request.Value;
                }
                return new SetTitleDataResult();
            }, resultCallback, errorCallback);
        }

        public static void GetTitleInternalData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Server/GetTitleInternalData", PlayFabSettings.TitleId, () =>
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                foreach (KeyValuePair<string, string> pair in Backend.Title.TitleInternalData)
                {
                    if (request.Keys == null || request.Keys.Contains(pair.Key))
                    {
                        data[pair.Key] = pair.Value;
                    }
                }
                return new GetTitleDataResult { Data = data };
            }, resultCallback, errorCallback);
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Server/GetPlayerStatistics", PlayFabSettings.TitleId, () =>
            {
                Account account = Backend.FindPlayer(request.PlayFabId);
                List<StatisticValue> statistics = new List<StatisticValue>();
                foreach (KeyValuePair<string, int> pair in account.Statistics)
                {
                    if (request.StatisticNames == null || request.StatisticNames.Contains(pair.Key))
                    {
                        statistics.Add(new StatisticValue { StatisticName = pair.Key, Value = pair.Value });
                    }
                }
                return new GetPlayerStatisticsResult { Statistics = statistics };
            }, resultCallback, errorCallback);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Server/UpdatePlayerStatistics", PlayFabSettings.TitleId, () =>
            {
                Account account = Backend.FindPlayer(request.PlayFabId);
                foreach (StatisticUpdate update in request.Statistics ?? new List<StatisticUpdate>())
                {
                    account.Statistics[update.StatisticName] = update.Value;
                }
                return new UpdatePlayerStatisticsResult();
            }, resultCallback, errorCallback);
        }
    }
}
