// Stand-in for PlayFab's server requests, results and models (PlayFab SDK, PlayFab.ServerModels): the members the game reads or sets.
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ServerModels
{
    public class SetTitleDataRequest : PlayFabRequestCommon
    {
        public string Key;
        public string Value;
    }

    public class SetTitleDataResult
    {
    }

    public class GetTitleDataRequest : PlayFabRequestCommon
    {
        public List<string> Keys;
    }

    public class GetTitleDataResult
    {
        public Dictionary<string, string> Data;
    }

    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class GetPlayerStatisticsRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public List<string> StatisticNames;
    }

    public class GetPlayerStatisticsResult
    {
        public List<StatisticValue> Statistics;
    }

    public class UpdatePlayerStatisticsRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }
}
