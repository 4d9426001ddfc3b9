// Stand-in for the PlayFab client SDK's request and result models (PlayFab.ClientModels, PlayFab.PlayFabError): the fields the game touches.
using System;
using System.Collections.Generic;

namespace PlayFab
{
    /// <summary>
    /// Only the names match the SDK: these members count from 0, where the SDK gives each error
    /// code its own number.
    /// </summary>
    public enum PlayFabErrorCode { InvalidParams, AccountNotFound, NotAuthenticated, NameNotAvailable, InvalidReceipt }

    public class PlayFabError
    {
        public string ApiEndpoint;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        /// <summary>
        /// Unlike the SDK's report, this one leaves out error details and writes the ": " even when
        /// ApiEndpoint is null.
        /// </summary>
        public string GenerateErrorReport() { return ApiEndpoint + ": " + ErrorMessage; }
    }
}

namespace PlayFab.ClientModels
{
    public enum UserDataPermission { Public = 1 }

    public class LoginWithCustomIDRequest { public string CustomId; public bool? CreateAccount; }
    public class LoginResult { public string PlayFabId; public string SessionTicket; }

    public class GetTitleDataRequest { public List<string> Keys; }
    public class GetTitleDataResult { public Dictionary<string, string> Data; }

    public class PlayerProfileViewConstraints { public bool ShowDisplayName; public bool ShowLocations; public bool ShowAvatarUrl; }
    public class LocationModel { public string CountryCode; }
    public class PlayerProfileModel
    {
        public string PlayerId;
        public DateTime? Created;
        public string DisplayName;
        public List<LocationModel> Locations;
        public string AvatarUrl;
    }
    public class GetPlayerProfileRequest { public string PlayFabId; public PlayerProfileViewConstraints ProfileConstraints; }
    public class GetPlayerProfileResult { public PlayerProfileModel PlayerProfile; }

    public class UserDataRecord { public string Value; }
    public class GetUserDataRequest { public string PlayFabId; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; public UserDataPermission? Permission; }
    public class UpdateUserDataResult { }

    public class PlayerLeaderboardEntry { public string PlayFabId; public string DisplayName; public int Position; public int StatValue; public PlayerProfileModel Profile; }
    public class GetLeaderboardRequest { public string StatisticName; public int? MaxResultsCount; public PlayerProfileViewConstraints ProfileConstraints; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class GetLeaderboardAroundPlayerRequest { public string StatisticName; public string PlayFabId; public int? MaxResultsCount; }
    public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }

    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }

    public class WriteTitleEventRequest { public string EventName; }
    public class WriteEventResponse { public string EventId; }

    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }

    public class ValidateGooglePlayPurchaseRequest { public string ReceiptJson; public string Signature; }
    public class ValidateGooglePlayPurchaseResult { }
}
