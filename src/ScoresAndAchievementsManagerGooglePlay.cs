/*
 * Connects the game's generic score and achievement manager to Google Play Games. Leaderboard and
 * achievement enums are mapped to Play Games ids in both directions, scores and achievement
 * progress are reported through UnityEngine.Social, and leaderboard pages are fetched into the
 * base class's ScoreSet objects. A score load sends three Play Games queries at once: friends top
 * 100, public top 100 and public player-centered. Each query raises its own loading flag;
 * ScoresLoadedCallback fills the ScoreSet, queues unknown player ids for a name lookup and clears
 * that flag, and CheckForFinished later copies the resolved names into aliases once all three
 * flags are clear. Automatic sign-in at Start is governed by a PlayerPrefs flag that sign-in
 * results and SignOut rewrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class ScoresAndAchievementsManagerGooglePlay : ScoresAndAchievementsManager {

    /// <summary>
    /// Declares what the base manager can offer: achievements and leaderboards are served by Play
    /// Games and profile photos are not, which matches GetProfilePhotoTexture returning null.
    /// </summary>
    public ScoresAndAchievementsManagerGooglePlay () {
        _achievementsSupported = true;
        _leaderboardsSupported = true;
        playerIdToNameDictionary = new Dictionary<string, string>();
        _profilePhotosSupported = false;
    }

    public static event Action<Dictionary<string, string>> OnUsersLoaded;

    /// <summary>
    /// LoadScores raises all three flags, and each drops only when its query (self, public or
    /// friends) has been fully handled, including any name lookup. While any flag is set, new loads
    /// are refused and CheckForFinished waits.
    /// </summary>
    private bool loadingSelf;
    private bool loadingGlobal;
    private bool loadingFriends;
    /// <summary>
    /// Leaderboard and scope of the load in flight; CheckForFinished uses _currentLeaderboard to
    /// find which ScoreSet should receive names.
    /// </summary>
    private Leaderboards _currentLeaderboard;
    private LeaderboardTimeScopes _currentTimeScope;
    /// <summary>
    /// Cache from Play Games player id to display name, filled by UserLoadedCallback and never
    /// cleared. Ids seen in one load are therefore named straight from the cache in later loads,
    /// without another lookup.
    /// </summary>
    private Dictionary<string, string> playerIdToNameDictionary;

    /// <summary>
    /// PlayerPrefs key whose value 0, or absence, means sign in automatically at Start, while 1
    /// means skip it.
    /// </summary>
    private const string m_ignoreGoogleAutoSignInKey = "Noodle.SocialManager.ignoreGoogleAutoSignInKey";

    /// <summary>
    /// Tags passed through each query's lambda so that ScoresLoadedCallback knows which of the
    /// three requests answered.
    /// </summary>
    private const int FRIENDS = 0;
    private const int GLOBAL = 1;
    private const int LOCAL = 2;

    /// <summary>
    /// Minimum seconds of Time.time between loads of one ScoreSet unless forced; LoadScores uses
    /// the first value for Best_Score and the second for every other leaderboard.
    /// </summary>
    private const float SCORE_LOAD_INTERVAL_DAILY = 180f;
    private const float SCORE_LOAD_INTERVAL_OTHER = 60f;

    /// <summary>
    /// Ids returned by GetLeaderboardId and compared back by GetLeaderboard; each must be distinct
    /// for the reverse lookup to pick the right enum.
    /// </summary>
    private const string GOOGLE_LEADERBOARD_BEST_SCORE = "YOUR_LEADERBOARD_ID_BEST_SCORE";
    private const string GOOGLE_LEADERBOARD_BEST_DAILY_CHALLENGE_STREAK = "YOUR_LEADERBOARD_ID_BEST_DAILY_CHALLENGE_STREAK";
    private const string GOOGLE_LEADERBOARD_SUNDAY = "YOUR_LEADERBOARD_ID_SUNDAY";
    private const string GOOGLE_LEADERBOARD_MONDAY = "YOUR_LEADERBOARD_ID_MONDAY";
    private const string GOOGLE_LEADERBOARD_TUESDAY = "YOUR_LEADERBOARD_ID_TUESDAY";
    private const string GOOGLE_LEADERBOARD_WEDNESDAY = "YOUR_LEADERBOARD_ID_WEDNESDAY";
    private const string GOOGLE_LEADERBOARD_THURSDAY = "YOUR_LEADERBOARD_ID_THURSDAY";
    private const string GOOGLE_LEADERBOARD_FRIDAY = "YOUR_LEADERBOARD_ID_FRIDAY";
    private const string GOOGLE_LEADERBOARD_SATURDAY = "YOUR_LEADERBOARD_ID_SATURDAY";

    /// <summary>
    /// Achievement ids, used only through the GetAchievementId mapping.
    /// </summary>
    private const string GOOGLE_ACHIEVEMENT_5_GAMES = "YOUR_ACHIEVEMENT_ID_5_GAMES";
    private const string GOOGLE_ACHIEVEMENT_BRONZE_START = "YOUR_ACHIEVEMENT_ID_BRONZE_START";
    private const string GOOGLE_ACHIEVEMENT_SILVER_START = "YOUR_ACHIEVEMENT_ID_SILVER_START";
    private const string GOOGLE_ACHIEVEMENT_GOLD_START = "YOUR_ACHIEVEMENT_ID_GOLD_START";
    private const string GOOGLE_ACHIEVEMENT_DIAMOND_START = "YOUR_ACHIEVEMENT_ID_DIAMOND_START";
    private const string GOOGLE_ACHIEVEMENT_BRONZE_100 = "YOUR_ACHIEVEMENT_ID_BRONZE_100";
    private const string GOOGLE_ACHIEVEMENT_SILVER_100 = "YOUR_ACHIEVEMENT_ID_SILVER_100";
    private const string GOOGLE_ACHIEVEMENT_GOLD_100 = "YOUR_ACHIEVEMENT_ID_GOLD_100";
    private const string GOOGLE_ACHIEVEMENT_DIAMOND_100 = "YOUR_ACHIEVEMENT_ID_DIAMOND_100";
    private const string GOOGLE_ACHIEVEMENT_100_BITES = "YOUR_ACHIEVEMENT_ID_100_BITES";
    private const string GOOGLE_ACHIEVEMENT_12_COMBO = "YOUR_ACHIEVEMENT_ID_12_COMBO";
    private const string GOOGLE_ACHIEVEMENT_4_COLOR_COMBO = "YOUR_ACHIEVEMENT_ID_4_COLOR_COMBO";
    private const string GOOGLE_ACHIEVEMENT_5_DIAMOND_COMBO = "YOUR_ACHIEVEMENT_ID_5_DIAMOND_COMBO";
    private const string GOOGLE_ACHIEVEMENT_3_PERFECT = "YOUR_ACHIEVEMENT_ID_3_PERFECT";
    private const string GOOGLE_ACHIEVEMENT_9_PERFECT = "YOUR_ACHIEVEMENT_ID_9_PERFECT";
    private const string GOOGLE_ACHIEVEMENT_16_PERFECT = "YOUR_ACHIEVEMENT_ID_16_PERFECT";
    private const string GOOGLE_ACHIEVEMENT_100_DIAMONDS = "YOUR_ACHIEVEMENT_ID_100_DIAMONDS";
    private const string GOOGLE_ACHIEVEMENT_1000_DIAMONDS = "YOUR_ACHIEVEMENT_ID_1000_DIAMONDS";
    private const string GOOGLE_ACHIEVEMENT_10000_DIAMONDS = "YOUR_ACHIEVEMENT_ID_10000_DIAMONDS";
    private const string GOOGLE_ACHIEVEMENT_TRAILS = "YOUR_ACHIEVEMENT_ID_TRAILS";
    private const string GOOGLE_ACHIEVEMENT_EASY_CHALLENGES = "YOUR_ACHIEVEMENT_ID_EASY_CHALLENGES";
    private const string GOOGLE_ACHIEVEMENT_HARD_CHALLENGES = "YOUR_ACHIEVEMENT_ID_HARD_CHALLENGES";
    private const string GOOGLE_ACHIEVEMENT_SPEED_CHALLENGES = "YOUR_ACHIEVEMENT_ID_SPEED_CHALLENGES";
    private const string GOOGLE_ACHIEVEMENT_7_DAY_STREAK = "YOUR_ACHIEVEMENT_ID_7_DAY_STREAK";
    private const string GOOGLE_ACHIEVEMENT_250K = "YOUR_ACHIEVEMENT_ID_250K";

    //
    // Inherited Members
    //

    public override void Start()
    {
        // The platform is built with the default builder settings and must be initialized before
        // Activate, which installs Play Games as UnityEngine.Social.Active so the later Social
        // calls in this class go through it.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;

        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();

        // On first launch the key is absent and reads as 0, so the player is signed in
        // automatically. A failed sign-in then writes 1 through AuthCallbackChangeAutoSignIn, and
        // later launches skip sign-in until an explicit sign-in succeeds.
        if (ShouldAutoSignIn())
        {
            Debug.Log("[ScoresAndAchievementsManagerGooglePlay signing in!");
            UnityEngine.Social.localUser.Authenticate(AuthCallbackChangeAutoSignIn);
        }
        else
        {
            Debug.Log("[ScoresAndAchievementsManagerGooglePlay NOT signing in!");
        }
    }

    /// <summary>
    /// Turns auto sign-in off after the base sign-out so the next Start does not sign the player
    /// back in.
    /// </summary>
    public override void SignOut() {
        base.SignOut();

        DisableAutoSignIn();
    }

    /// <summary>
    /// Maps a leaderboard enum to its Play Games id; values without a case give null, which every
    /// caller treats as having no leaderboard.
    /// </summary>
    private string GetLeaderboardId(Leaderboards leaderboard) {
        switch (leaderboard) {
            case Leaderboards.Best_Score:
                return GOOGLE_LEADERBOARD_BEST_SCORE;
            case Leaderboards.Best_Daily_Challenge_Streak:
                return GOOGLE_LEADERBOARD_BEST_DAILY_CHALLENGE_STREAK; 
            case Leaderboards.Sunday:
                return GOOGLE_LEADERBOARD_SUNDAY;
            case Leaderboards.Monday:
                return GOOGLE_LEADERBOARD_MONDAY;
            case Leaderboards.Tuesday:
                return GOOGLE_LEADERBOARD_TUESDAY;
            case Leaderboards.Wednesday:
                return GOOGLE_LEADERBOARD_WEDNESDAY;
            case Leaderboards.Thursday:
                return GOOGLE_LEADERBOARD_THURSDAY;            
            case Leaderboards.Friday:
                return GOOGLE_LEADERBOARD_FRIDAY;            
            case Leaderboards.Saturday:
                return GOOGLE_LEADERBOARD_SATURDAY;            
            default:
                return null;
        }
    }

    /// <summary>
    /// Reverse of GetLeaderboardId, used to route a loaded page back to its ScoreSet by the id Play
    /// Games returns with it.
    /// </summary>
    private Leaderboards GetLeaderboard(string leaderboard) {
        if (leaderboard.Equals(GOOGLE_LEADERBOARD_BEST_SCORE)) {
            return Leaderboards.Best_Score;
        } else if (leaderboard.Equals(GOOGLE_LEADERBOARD_BEST_DAILY_CHALLENGE_STREAK)) {
            return Leaderboards.Best_Daily_Challenge_Streak;
        } else if (leaderboard.Equals(GOOGLE_LEADERBOARD_SUNDAY)) {
            return Leaderboards.Sunday;
        } else if (leaderboard.Equals(GOOGLE_LEADERBOARD_MONDAY)) {
            return Leaderboards.Monday;
        } else if (leaderboard.Equals(GOOGLE_LEADERBOARD_TUESDAY)) {
            return Leaderboards.Tuesday;
        } else if (leaderboard.Equals(GOOGLE_LEADERBOARD_WEDNESDAY)) {
            return Leaderboards.Wednesday;
        } else if (leaderboard.Equals(GOOGLE_LEADERBOARD_THURSDAY)) {
            return Leaderboards.Thursday;
        } else if (leaderboard.Equals(GOOGLE_LEADERBOARD_FRIDAY)) {
            return Leaderboards.Friday;
        } else if (leaderboard.Equals(GOOGLE_LEADERBOARD_SATURDAY)) {
            return Leaderboards.Saturday;
        }

        // An unrecognized id is logged and falls back to Best_Score, so its scores land in the
        // Best_Score set.
        Debug.Log("Unknown leaderboard!!!");
        return Leaderboards.Best_Score;
    }

    /// <summary>
    /// Maps an achievement enum to its Play Games id; null for an unmapped value makes
    /// ReportAchievement do nothing.
    /// </summary>
    private string GetAchievementId(Achievements achievement) {
        switch (achievement) {
            case Achievements.MmmFingers2_5_games:
                return GOOGLE_ACHIEVEMENT_5_GAMES;
            case Achievements.MmmFingers2_Bronze_start:
                return GOOGLE_ACHIEVEMENT_BRONZE_START;
            case Achievements.MmmFingers2_Silver_start:
                return GOOGLE_ACHIEVEMENT_SILVER_START;
            case Achievements.MmmFingers2_Gold_start:
                return GOOGLE_ACHIEVEMENT_GOLD_START;
            case Achievements.MmmFingers2_Diamond_start:
                return GOOGLE_ACHIEVEMENT_DIAMOND_START;
            case Achievements.MmmFingers2_Bronze_100:
                return GOOGLE_ACHIEVEMENT_BRONZE_100;
            case Achievements.MmmFingers2_Silver_100:
                return GOOGLE_ACHIEVEMENT_SILVER_100;
            case Achievements.MmmFingers2_Gold_100:
                return GOOGLE_ACHIEVEMENT_GOLD_100;
            case Achievements.MmmFingers2_Diamond_100:
                return GOOGLE_ACHIEVEMENT_DIAMOND_100;
            case Achievements.MmmFingers2_Hundred_bites:
                return GOOGLE_ACHIEVEMENT_100_BITES;
            case Achievements.MmmFingers2_Shiny_dozen:
                return GOOGLE_ACHIEVEMENT_12_COMBO;
            case Achievements.MmmFingers2_Gold_set:
                return GOOGLE_ACHIEVEMENT_4_COLOR_COMBO;
            case Achievements.MmmFingers2_Triple_diamond:
                return GOOGLE_ACHIEVEMENT_5_DIAMOND_COMBO;
            case Achievements.MmmFingers2_Straight:
                return GOOGLE_ACHIEVEMENT_3_PERFECT;
            case Achievements.MmmFingers2_Pro:
                return GOOGLE_ACHIEVEMENT_9_PERFECT;
            case Achievements.MmmFingers2_Master:
                return GOOGLE_ACHIEVEMENT_16_PERFECT;
            case Achievements.MmmFingers2_100_diamonds:
                return GOOGLE_ACHIEVEMENT_100_DIAMONDS;
            case Achievements.MmmFingers2_1000_diamonds:
                return GOOGLE_ACHIEVEMENT_1000_DIAMONDS;
            case Achievements.MmmFingers2_10000_diamonds:
                return GOOGLE_ACHIEVEMENT_10000_DIAMONDS;
            case Achievements.MmmFingers2_Trails:
                return GOOGLE_ACHIEVEMENT_TRAILS;
            case Achievements.MmmFingers2_Easy_challenges:
                return GOOGLE_ACHIEVEMENT_EASY_CHALLENGES;
            case Achievements.MmmFingers2_Hard_challenges:
                return GOOGLE_ACHIEVEMENT_HARD_CHALLENGES;
            case Achievements.MmmFingers2_Speed_challenges:
                return GOOGLE_ACHIEVEMENT_SPEED_CHALLENGES;
            case Achievements.MmmFingers2_7_day_streak:
                return GOOGLE_ACHIEVEMENT_7_DAY_STREAK;
            case Achievements.MmmFingers2_Two_fifty_k:
                return GOOGLE_ACHIEVEMENT_250K;
            default:
                return null;
        }
    }

    public override void ReportAchievement(Achievements achievement, float progress) {
        string googleAchievmentId = GetAchievementId(achievement);

        if (googleAchievmentId != null)
        {
            // Progress is a percentage, so values outside 0..100 are pinned: for example, 150
            // reports 100 and -5 reports 0. No completion callback is passed, so the result of the
            // report is not observed.
            progress = Mathf.Clamp(progress, 0f, 100f);
            UnityEngine.Social.ReportProgress(googleAchievmentId, progress, null);
        }
    }

    public override void ResetAchievements() {
    }

    public override void ReportScore(long score, Leaderboards leaderboard) {
        string googleLeaderboardId = GetLeaderboardId(leaderboard);

        // Scores are sent only while signed in; an unmapped leaderboard is skipped without a log,
        // while being signed out is logged.
        if (UnityEngine.Social.localUser.authenticated) {
            if (googleLeaderboardId != null) {
                UnityEngine.Social.ReportScore(score, googleLeaderboardId, null);
            }
        } else {
            Debug.Log("Failure Trying to ReportScore...  connected?" + UnityEngine.Social.localUser.authenticated + " leaderboards? ");
        }
    }


    /// <summary>
    /// Starts a fresh load of one leaderboard's friend, global and self pages; the results arrive
    /// asynchronously in ScoresLoadedCallback.
    /// </summary>
    public override void LoadScores (Leaderboards leaderboard, LeaderboardTimeScopes timeScope, bool force = false) {

        Debug.Log("[ScoresAndAchievementsManagerGooglePlay] load scores: " + leaderboard);
        // if is already loading, just return
        if (loadingSelf || loadingFriends || loadingGlobal) {
            Debug.Log("[ScoresAndAchievementsManagerGooglePlay] load scores:  still loading");
            return;
        }

        // If the person isn't signed in, just return.
        if (!UnityEngine.Social.localUser.authenticated) {
            Debug.Log("[ScoresAndAchievementsManagerGooglePlay] not signed in");
            return;
        }

        ScoreSet scores = GetScoreSet(leaderboard);

        float minimumLoadInterval = leaderboard == Leaderboards.Best_Score ? SCORE_LOAD_INTERVAL_DAILY : SCORE_LOAD_INTERVAL_OTHER;
        // The throttle is per ScoreSet and measures from lastScoreLoadTime, which
        // ScoresLoadedCallback stamps. For example, a Best_Score set loaded at Time.time 100 and
        // requested again at 200 is skipped (100 < 180) unless force is true. Another leaderboard
        // loaded at 100 and requested at 170 reloads (70 >= 60).
        if (!force && Time.time - scores.lastScoreLoadTime < minimumLoadInterval) {
            Debug.Log("[ScoresAndAchievementsManagerGooglePlay] skip load");
            return;
        }

        // The lists and ranks are reset before the queries go out so the callbacks append to empty
        // lists. Ranks restart at 1 until a page containing the local player overwrites them.
        scores.friendScores.Clear();
        scores.globalScores.Clear();
        scores.friendRank = 1;
        scores.globalRank = 1;

        // These fields tell CheckForFinished which set to finish, and the state marks the load as
        // in progress for the base class.
        _currentLeaderboard = leaderboard;
        _scoreLoadState = ScoreLoadStates.GlobalScores;
        _currentTimeScope = timeScope;

        // All three flags go up before any request is issued, so a callback that arrives
        // immediately still leaves the other two blocking completion.
        loadingSelf = true;
        loadingFriends = true;
        loadingGlobal = true;

        // An unknown scope is logged and falls back to all-time rather than aborting the load.
        LeaderboardTimeSpan timeSpan = LeaderboardTimeSpan.AllTime;
        switch (timeScope) {
            case LeaderboardTimeScopes.AllTime:
                timeSpan = LeaderboardTimeSpan.AllTime;
                break;
            case LeaderboardTimeScopes.Daily:
                timeSpan = LeaderboardTimeSpan.Daily;
                break;
            case LeaderboardTimeScopes.Weekly:
                timeSpan = LeaderboardTimeSpan.Weekly;
                break;
            default:
                Debug.LogWarning("[ScoresAndAchievementsManagerGooglePlay] Unknown leaderboard time span: " + timeScope);
                break;
        }

        Debug.Log("[ScoresAndAchievementsManagerGooglePlay] Load leaderboard: " + leaderboard);
        string googleLeaderboardId = GetLeaderboardId(leaderboard);

        // The friend and public top-100 pages fill the two lists, and the player-centered page is
        // read only for the local player's own entry and rank.
        if (!string.IsNullOrEmpty(googleLeaderboardId)) {
            // Friends only
            PlayGamesPlatform.Instance.LoadScores(
                googleLeaderboardId,
                LeaderboardStart.TopScores,
                100,
                LeaderboardCollection.Social,
                timeSpan,
                (LeaderboardScoreData data) => {
                    ScoresLoadedCallback(data, FRIENDS);
                });

            // Get global scores
            PlayGamesPlatform.Instance.LoadScores(
                googleLeaderboardId,
                LeaderboardStart.TopScores,
                100,
                LeaderboardCollection.Public,
                timeSpan,
                (LeaderboardScoreData data) => {
                    ScoresLoadedCallback(data, GLOBAL);
                });

            // Get local/self scores
            PlayGamesPlatform.Instance.LoadScores(
                googleLeaderboardId,
                LeaderboardStart.PlayerCentered,
                100,
                LeaderboardCollection.Public,
                timeSpan,
                (LeaderboardScoreData data) => {
                    ScoresLoadedCallback(data, LOCAL);
                });
        } else {
            Debug.Log("[ScoresAndAchievementsManager] Error no leaderboard found");
            // With no mapped id, no query is sent and the load state becomes Error.
            _scoreLoadState = ScoreLoadStates.Error;
        }
    }

    /// <summary>
    /// Must be polled after LoadScores and acts only once, when all three flags are clear and the
    /// state is not yet Done. It copies cached names onto entries that were added as Unknown before
    /// their names were fetched, then marks the load Done.
    /// </summary>
    public void CheckForFinished() {
        if (_scoreLoadState != ScoreLoadStates.Done && !loadingSelf && !loadingFriends && !loadingGlobal) {
            ScoreSet scores = GetScoreSet(_currentLeaderboard);
            foreach (Score friendScore in scores.friendScores) {
                if (playerIdToNameDictionary.ContainsKey(friendScore.playerId)) {
                    playerIdToNameDictionary.TryGetValue(friendScore.playerId, out friendScore.alias);
                }
            }
            foreach (Score globalScore in scores.globalScores) {
                if (playerIdToNameDictionary.ContainsKey(globalScore.playerId)) {
                    playerIdToNameDictionary.TryGetValue(globalScore.playerId, out globalScore.alias);
                }
            }
            _scoreLoadState = ScoreLoadStates.Done;
        }
    }

    /// <summary>
    /// Turns one Play Games page into Score objects for the matching ScoreSet, then lowers that
    /// request's flag, either immediately or after the missing names have been fetched.
    /// </summary>
    private void ScoresLoadedCallback(LeaderboardScoreData data, int type) {
        bool isFriendsScoreData = type == FRIENDS;
        bool isSelfScoreData = type == LOCAL;

        Debug.Log("[ScoresAndAchievementsManagerGooglePlay] Loaded ~" + data.ApproximateCount + " Scores");

        string localPlayerId = UnityEngine.Social.localUser.id;

        // The page is matched to its ScoreSet by the id Play Games returns, not by
        // _currentLeaderboard.
        Leaderboards leaderboard = GetLeaderboard(data.Id);
        ScoreSet scores = GetScoreSet(leaderboard);

        // Stamped on each arriving page; this is the time LoadScores' throttle measures against.
        scores.lastScoreLoadTime = Time.time;

        IScore[] iScores = data.Scores;
        List<string> userIds = new List<string>();

        if (iScores != null && iScores.Length > 0) {
            for (int i = 0; i < iScores.Length; i++) {

                IScore iScore = iScores[i];
                Score score = new Score();
                // Every entry starts as Unknown and is renamed only from the cache, either below
                // or later in CheckForFinished.
                score.alias = "Unknown";
                score.formattedScore = iScore.formattedValue;
                score.leaderboard = leaderboard;
                score.playerId = iScore.userID;
                score.rank = iScore.rank;
                score.scope = LeaderboardPlayerScopes.Global;
                score.score = iScore.value;

                Debug.Log("[ScoresAndAchievementsManagerGooglePlay] Loaded Score for playerId: " + score.playerId + " is localPlayer: " + iScore.userID.Equals(localPlayerId));

                // The local player's row sets the friend rank on the friends page and the global
                // rank on the public and player-centered pages. It is added to that page's list,
                // except on the player-centered page, and on every page it also goes to
                // localScores.
                if (iScore.userID.Equals(localPlayerId)) {
                    if (isFriendsScoreData) {
                        scores.friendRank = iScore.rank;
                        scores.friendScores.Add(score);
                    } else {
                        scores.globalRank = iScore.rank;
                        if (!isSelfScoreData) {
                            scores.globalScores.Add(score);
                        }
                    }
                    scores.localScores.Add(score);
                    // The alias is set after the Adds but still reaches the stored entries,
                    // because Score is a reference type. CheckForFinished writes alias through out
                    // on a foreach variable, which compiles only for a class.
                    score.alias = UnityEngine.Social.localUser.userName;
                } else {
                    // Other players on the player-centered page are dropped, since that page is
                    // read only for the local player's row.
                    if (!isSelfScoreData) {
                        // Names already in the cache are applied now; uncached ids are collected
                        // for one batched LoadUsers call below.
                        if (playerIdToNameDictionary.ContainsKey(iScore.userID)) {
                            playerIdToNameDictionary.TryGetValue(iScore.userID, out score.alias);
                        } else {
                            userIds.Add (iScore.userID);
                        }

                        if (isFriendsScoreData) {
                            scores.friendScores.Add(score);
                        } else {
                            scores.globalScores.Add(score);
                        }
                    }
                }
            }
        }
        // The player-centered request never triggers a name lookup, so its flag drops at once.
        if (type == LOCAL) {
            loadingSelf = false;
            Debug.Log("[ScoresAndAchievementsManagerGooglePlay] [loading] self complete");
        } else {
            Debug.Log("[ScoresAndAchievementsManagerGooglePlay] [loading] for type " + type);
            // If any ids are unknown, the friends or global flag stays up until LoadUsers answers
            // and the cache is filled, so CheckForFinished cannot finish before the names exist;
            // with none, the flag drops at once. For example, a global page of 100 rows with 30
            // uncached ids sends one LoadUsers call for those 30.
            if (userIds != null && userIds.Count > 0) {
                UnityEngine.Social.Active.LoadUsers(userIds.ToArray(),
                    (IUserProfile[] users) => {
                        UserLoadedCallback(users);
                        if (type == FRIENDS) {
                            loadingFriends = false;
                            Debug.Log("[ScoresAndAchievementsManagerGooglePlay] [loading] friends complete");
                        } else if (type == GLOBAL) {
                            loadingGlobal = false;
                            Debug.Log("[ScoresAndAchievementsManagerGooglePlay] [loading] global complete");
                        }
                    });
            } else {
                if (type == FRIENDS) {
                    loadingFriends = false;
                    Debug.Log("[ScoresAndAchievementsManagerGooglePlay] [loading] [empty] friends complete");
                } else if (type == GLOBAL) {
                    loadingGlobal = false;
                    Debug.Log("[ScoresAndAchievementsManagerGooglePlay] [loading] [empty] global complete");
                }
            }
        }
    }

    /// <summary>
    /// Adds or overwrites cache entries by id; a null array adds nothing.
    /// </summary>
    private void UserLoadedCallback(IUserProfile[] users) {
        if (users != null) {
            for (int i = 0; i < users.Length; i++) {
                IUserProfile user = users[i];
                playerIdToNameDictionary[user.id] = user.userName;
            }
        }
    }

    /// <summary>
    /// Only empties the set's local score list; no request is issued here.
    /// </summary>
    public override void LoadScoresForLocalPlayer(Leaderboards leaderboard) {
        ScoreSet scores = GetScoreSet(leaderboard);
        scores.localScores.Clear();

        Debug.Log("Load score for: " + _localPlayerId);
    }

    public override void LoadPlayerData(string playerId) {
    }

    public override UnityEngine.Texture GetProfilePhotoTexture(string playerId) {
        return null;
    }



    /// <summary>
    /// Opens the Play Games leaderboard view for the mapped id and scope; an unmapped leaderboard
    /// or an unknown scope opens the general leaderboard list instead. When signed out, it first
    /// signs in and, only on success, re-enables auto sign-in and opens the same view. A failed
    /// sign-in shows nothing and leaves the flag unchanged.
    /// </summary>
    public override void ShowLeaderboard (Leaderboards leaderboard, LeaderboardTimeScopes timeScope = LeaderboardTimeScopes.AllTime) {

        if (UnityEngine.Social.localUser.authenticated) {
            string googleLeaderboardId = GetLeaderboardId(leaderboard);

            if (googleLeaderboardId != null) {
                switch (timeScope) {
                    case LeaderboardTimeScopes.AllTime:
                        PlayGamesPlatform.Instance.ShowLeaderboardUI(googleLeaderboardId, LeaderboardTimeSpan.AllTime, null);
                        break;
                    case LeaderboardTimeScopes.Weekly:
                        PlayGamesPlatform.Instance.ShowLeaderboardUI(googleLeaderboardId, LeaderboardTimeSpan.Weekly, null);
                        break;
                    case LeaderboardTimeScopes.Daily:
                        PlayGamesPlatform.Instance.ShowLeaderboardUI(googleLeaderboardId, LeaderboardTimeSpan.Daily, null);
                        break;
                    default:
                        UnityEngine.Social.ShowLeaderboardUI();
                        break;
                }
            } else {
                UnityEngine.Social.ShowLeaderboardUI();
            }
        } else {
            UnityEngine.Social.localUser.Authenticate(
                (bool success) => {
                    if (success) {
                        EnableAutoSignIn();
                        string googleLeaderboardId = GetLeaderboardId(leaderboard);

                        if (googleLeaderboardId != null) {
                            switch (timeScope) {
                                case LeaderboardTimeScopes.AllTime:
                                    PlayGamesPlatform.Instance.ShowLeaderboardUI(googleLeaderboardId, LeaderboardTimeSpan.AllTime, null);
                                    break;
                                case LeaderboardTimeScopes.Weekly:
                                    PlayGamesPlatform.Instance.ShowLeaderboardUI(googleLeaderboardId, LeaderboardTimeSpan.Weekly, null);
                                    break;
                                case LeaderboardTimeScopes.Daily:
                                    PlayGamesPlatform.Instance.ShowLeaderboardUI(googleLeaderboardId, LeaderboardTimeSpan.Daily, null);
                                    break;
                                default:
                                    UnityEngine.Social.ShowLeaderboardUI();
                                    break;
                            }
                        } else {
                            UnityEngine.Social.ShowLeaderboardUI();
                        }
                    }
                });
        }
    }

    /// <summary>
    /// Follows the same sign-in-first flow as ShowLeaderboard: a successful explicit sign-in
    /// re-enables auto sign-in before the achievements view opens.
    /// </summary>
    public override void ShowAchievements() {
        if (UnityEngine.Social.localUser.authenticated) {
            UnityEngine.Social.ShowAchievementsUI();
        } else {
            UnityEngine.Social.localUser.Authenticate(
                (bool success) => {
                    if (success) {
                        EnableAutoSignIn();
                        UnityEngine.Social.ShowAchievementsUI();
                    }
                });
        }
    }

    /// <summary>
    /// Receives the result of the automatic sign-in at Start: success keeps auto sign-in on, and
    /// failure turns it off so the next launch does not try again.
    /// </summary>
    protected void AuthCallbackChangeAutoSignIn(bool authenticated) {
        if (authenticated) {
            EnableAutoSignIn();
        } else {
            DisableAutoSignIn();
        }
    }

    private void EnableAutoSignIn() {
        PlayerPrefs.SetInt(m_ignoreGoogleAutoSignInKey, 0);
    }

    private void DisableAutoSignIn() {
        PlayerPrefs.SetInt(m_ignoreGoogleAutoSignInKey, 1);
    }

    /// <summary>
    /// The default of 0 makes a missing key mean auto sign-in.
    /// </summary>
    private bool ShouldAutoSignIn() {
        return PlayerPrefs.GetInt(m_ignoreGoogleAutoSignInKey, 0) == 0;
    }
}
