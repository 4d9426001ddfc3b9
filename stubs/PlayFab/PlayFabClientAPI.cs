// Stand-in for the PlayFab client API (PlayFab.PlayFabClientAPI): the game's server. State lives in playfab.json under GAME_SERVER_DIR; answers come on a later frame (GAME_SERVER_DELAY seconds later if set).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.Json;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        class Record { public string Value; public bool Public; }
        class Account
        {
            public string Id, CustomId, DisplayName, Country, AvatarUrl;
            public DateTime Created;
            public Dictionary<string, Record> Data = new Dictionary<string, Record>();
            public Dictionary<string, int> Stats = new Dictionary<string, int>();
        }
        class State { public List<Account> Accounts = new List<Account>(); }
        class Fail : Exception { public PlayFabErrorCode Code; public Fail(PlayFabErrorCode c, string m) : base(m) { Code = c; } }

        static string _session;
        static readonly JsonSerializerOptions Opt = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static string Env(string k, string d) { var v = Environment.GetEnvironmentVariable(k); return string.IsNullOrEmpty(v) ? d : v; }
        static string StateFile => Path.Combine(Env("GAME_SERVER_DIR", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-server")), "playfab.json");
        static string PromoUrl => Env("GAME_PROMO_URL", "http://127.0.0.1:8765").TrimEnd('/');
        static string TitleDataFile([CallerFilePath] string src = "") => Env("GAME_TITLE_DATA", Path.Combine(Path.GetDirectoryName(src), "TitleData.json"));
        static string NewId() => Convert.ToHexString(RandomNumberGenerator.GetBytes(8));

        static void Call<T>(string api, Func<State, T> work, Action<T> ok, Action<PlayFabError> err, bool needsLogin = true)
        {
            Action answer = () =>
            {
                T result;
                try
                {
                    // Without a login, the error reaches err on a later frame here, whereas the
                    // PlayFab SDK throws a PlayFabException at once from the API call itself.
                    if (needsLogin && _session == null) throw new Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                    var f = StateFile;
                    var s = File.Exists(f) ? JsonSerializer.Deserialize<State>(File.ReadAllText(f), Opt) : new State();
                    result = work(s);
                    Directory.CreateDirectory(Path.GetDirectoryName(f));
                    File.WriteAllText(f, JsonSerializer.Serialize(s, Opt));
                }
                catch (Fail e)
                {
                    err?.Invoke(new PlayFabError { ApiEndpoint = "/Client/" + api, Error = e.Code, ErrorMessage = e.Message });
                    return;
                }
                ok?.Invoke(result);
            };
            float at = Time.realtimeSinceStartup + float.Parse(Env("GAME_SERVER_DELAY", "0"), CultureInfo.InvariantCulture);
            if (at <= Time.realtimeSinceStartup) EngineLoop.Post(answer);
            else EngineLoop.AddUpdater(() => { if (Time.realtimeSinceStartup < at) return true; answer(); return false; });
        }

        static Account Find(State s, string id) => s.Accounts.Find(a => a.Id == id) ?? throw new Fail(PlayFabErrorCode.AccountNotFound, "Account not found: " + id);
        static Account Me(State s) => Find(s, _session);

        static PlayerProfileModel Profile(Account a, PlayerProfileViewConstraints c) => new PlayerProfileModel
        {
            PlayerId = a.Id,
            Created = a.Created,
            DisplayName = c != null && c.ShowDisplayName ? a.DisplayName : null,
            Locations = c != null && c.ShowLocations ? new List<LocationModel> { new LocationModel { CountryCode = a.Country } } : null,
            AvatarUrl = c != null && c.ShowAvatarUrl ? a.AvatarUrl : null
        };

        static List<PlayerLeaderboardEntry> Board(State s, string stat, PlayerProfileViewConstraints c) =>
            s.Accounts.Where(a => a.Stats.ContainsKey(stat)).OrderByDescending(a => a.Stats[stat])
                .Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.Id, DisplayName = a.DisplayName, Position = i, StatValue = a.Stats[stat], Profile = Profile(a, c) }).ToList();

        public static void ForgetAllCredentials() { _session = null; }

        public static void LoginWithCustomID(LoginWithCustomIDRequest r, Action<LoginResult> ok, Action<PlayFabError> err)
        {
            Call("LoginWithCustomID", s =>
            {
                var a = s.Accounts.Find(x => x.CustomId == r.CustomId);
                if (a == null)
                {
                    if (r.CreateAccount != true) throw new Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                    a = new Account { Id = NewId(), CustomId = r.CustomId, Created = DateTime.UtcNow };
                    s.Accounts.Add(a);
                }
                a.Country = Env("GAME_COUNTRY_CODE", "US");
                _session = a.Id;
                // NewlyCreated is left unset even when the account was just made, unlike PlayFab,
                // which sets it on a login that creates the account.
                return new LoginResult { PlayFabId = a.Id, SessionTicket = a.Id + "-" + NewId() };
            }, ok, err, false);
        }

        public static void GetTitleData(GetTitleDataRequest r, Action<GetTitleDataResult> ok, Action<PlayFabError> err)
        {
            Call("GetTitleData", s =>
            {
                var all = PlayFabSimpleJson.DeserializeObject<JsonObject>(File.ReadAllText(TitleDataFile()).Replace("{GAME_PROMO_URL}", PromoUrl));
                var d = new Dictionary<string, string>();
                foreach (var kv in all)
                    if (r.Keys == null || r.Keys.Contains(kv.Key)) d[kv.Key] = kv.Value.ToString();
                return new GetTitleDataResult { Data = d };
            }, ok, err);
        }

        public static void GetPlayerProfile(GetPlayerProfileRequest r, Action<GetPlayerProfileResult> ok, Action<PlayFabError> err)
        {
            Call("GetPlayerProfile", s => new GetPlayerProfileResult { PlayerProfile = Profile(Find(s, r.PlayFabId ?? _session), r.ProfileConstraints) }, ok, err);
        }

        public static void GetUserPublisherData(GetUserDataRequest r, Action<GetUserDataResult> ok, Action<PlayFabError> err)
        {
            Call("GetUserPublisherData", s =>
            {
                var a = Find(s, r.PlayFabId ?? _session);
                var d = new Dictionary<string, UserDataRecord>();
                // The request's Keys are ignored and each record carries only Value, unlike
                // PlayFab, which filters by Keys and also fills LastUpdated and Permission.
                foreach (var kv in a.Data)
                    if (kv.Value.Public || a.Id == _session) d[kv.Key] = new UserDataRecord { Value = kv.Value.Value };
                return new GetUserDataResult { Data = d };
            }, ok, err);
        }

        public static void UpdateUserPublisherData(UpdateUserDataRequest r, Action<UpdateUserDataResult> ok, Action<PlayFabError> err)
        {
            Call("UpdateUserPublisherData", s =>
            {
                var me = Me(s);
                // KeysToRemove in the request is ignored here, whereas PlayFab deletes those keys.
                foreach (var kv in r.Data) me.Data[kv.Key] = new Record { Value = kv.Value, Public = r.Permission == UserDataPermission.Public };
                return new UpdateUserDataResult();
            }, ok, err);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest r, Action<UpdatePlayerStatisticsResult> ok, Action<PlayFabError> err)
        {
            Call("UpdatePlayerStatistics", s =>
            {
                var me = Me(s);
                // The title's boards named *_MaxNum keep the highest value sent.
                foreach (var u in r.Statistics)
                    me.Stats[u.StatisticName] = u.StatisticName.EndsWith("_MaxNum") && me.Stats.TryGetValue(u.StatisticName, out int old) ? Math.Max(old, u.Value) : u.Value;
                return new UpdatePlayerStatisticsResult();
            }, ok, err);
        }

        public static void GetLeaderboard(GetLeaderboardRequest r, Action<GetLeaderboardResult> ok, Action<PlayFabError> err)
        {
            // StartPosition is ignored, so the list always starts at the top, whereas PlayFab
            // starts it at that position.
            Call("GetLeaderboard", s => new GetLeaderboardResult { Leaderboard = Board(s, r.StatisticName, r.ProfileConstraints).Take(r.MaxResultsCount ?? 10).ToList() }, ok, err);
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest r, Action<GetLeaderboardAroundPlayerResult> ok, Action<PlayFabError> err)
        {
            Call("GetLeaderboardAroundPlayer", s =>
            {
                var id = Find(s, r.PlayFabId ?? _session).Id;
                // The request's ProfileConstraints are dropped here, so each entry's Profile has
                // no display name, location or avatar, whereas PlayFab applies them.
                var b = Board(s, r.StatisticName, null);
                int i = b.FindIndex(e => e.PlayFabId == id), n = r.MaxResultsCount ?? 10;
                var list = i < 0 ? new List<PlayerLeaderboardEntry>() : b.Skip(Math.Max(0, Math.Min(i - n / 2, b.Count - n))).Take(n).ToList();
                return new GetLeaderboardAroundPlayerResult { Leaderboard = list };
            }, ok, err);
        }

        public static void WriteTitleEvent(WriteTitleEventRequest r, Action<WriteEventResponse> ok, Action<PlayFabError> err)
        {
            Call("WriteTitleEvent", s =>
            {
                // The event is only logged and not stored, whereas PlayFab records it for the
                // title.
                EngineLoop.Log("[PlayFab] title event " + r.EventName + " from " + _session);
                return new WriteEventResponse { EventId = NewId() };
            }, ok, err);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest r, Action<UpdateUserTitleDisplayNameResult> ok, Action<PlayFabError> err)
        {
            Call("UpdateUserTitleDisplayName", s =>
            {
                var n = r.DisplayName;
                if (n == null || n.Length < 3 || n.Length > 25) throw new Fail(PlayFabErrorCode.InvalidParams, "DisplayName must be between 3 and 25 characters: '" + n + "'");
                var me = Me(s);
                if (s.Accounts.Exists(a => a != me && string.Equals(a.DisplayName, n, StringComparison.OrdinalIgnoreCase)))
                    throw new Fail(PlayFabErrorCode.NameNotAvailable, "Name not available: '" + n + "'");
                me.DisplayName = n;
                return new UpdateUserTitleDisplayNameResult { DisplayName = n };
            }, ok, err);
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest r, Action<ValidateGooglePlayPurchaseResult> ok, Action<PlayFabError> err)
        {
            Call("ValidateGooglePlayPurchase", s =>
            {
                // Only equality with StoreReceipt.Sign is checked, whereas PlayFab checks the
                // receipt against the title's Google Play key.
                if (r.ReceiptJson == null || r.Signature != UnityEngine.Purchasing.StoreReceipt.Sign(r.ReceiptJson))
                    throw new Fail(PlayFabErrorCode.InvalidReceipt, "Receipt signature not valid for this receipt");
                return new ValidateGooglePlayPurchaseResult();
            }, ok, err);
        }
    }
}
