/*
 * Shared string keys and numeric limits live here as compile-time constants, so other code reads
 * them through the class name with no scene instance. C# copies a const value into each place that
 * uses it when that code is compiled, so a changed value only takes effect where the using code is
 * rebuilt. ConfirmExit reads the exit countdown length from here for both its starting time and
 * its fill ratio.
 */
using UnityEngine;

/// <summary>
/// Shared keys and limits. Lookups match the string values, not the constant names, so changing a
/// value loses data stored or sent under the old one.
/// </summary>
public class GameConstants : MonoBehaviour 
{

    public const string FACEBOOK_ID = "facebookId";
    public const string FACEBOOK_NAME = "fbname";
    public const string ROUND_NAME = "Round";
    public const string TUTORIALDONE_NAME = "Tutorialdone";
    public const string USER_NAME = "username"; 
    public const string CANSHOW_TUTORIAL = "canShowTutorial";
    public const string CAN_RESET_FRIENDS = "canResetFriends";
    

    public const int ROUND_COUNT = 15;
    public const int CHECKPOINT = 5;
    /// <summary>
    /// ConfirmExit starts its countdown at this value and divides the time left by it for the ring
    /// fill, so 1 s left gives 0.2. A value of zero would make the countdown start at zero, so
    /// Update would return on every frame and the prompt would never resume the game by itself.
    /// </summary>
    public const float MAX_TIMER_COUNT_EXIT = 5f;
    public const int PENALITY_PERCENT = 10;    
    public const int DOTS_COUNT = 30; 
    public const int AUDIENCEPOLL_PERCENT = 6;
    public const string INVITATION_LINK = "http://cdn.quizgame.example/games/quiz/en-us/content/prod/index.html";
    /// <summary>
    /// 172800 is 2 × 24 × 3600, so this value counts seconds, not milliseconds.
    /// </summary>
    public const int TWO_DAYS = 172800;
    public const string FAQ_URL = "http://cdn.quizgame.example/games/quiz/en-us/content/prod/FAQ.html";
    public const string APP_STORE_URL = "https://itunes.apple.com/us/app/quiz-game/id0000000000?ls=1&mt=8";

    

    public const string iOS_InterstitialID = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
    public const string android_InterstitialID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";

    public const string iOS_RewardedVideoID = "YOUR_IOS_REWARDED_VIDEO_AD_UNIT_ID";
    public const string android_RewardedVideoID = "YOUR_ANDROID_REWARDED_VIDEO_AD_UNIT_ID";

    public const string iOS_AppID = "YOUR_IOS_ADMOB_APP_ID";
    public const string Android_AppID = "YOUR_ANDROID_ADMOB_APP_ID";

    /// <summary>
    /// Every value from here down must stay distinct from the others. Two keys with the same string
    /// would read and write the same entry, so one field would silently overwrite the other.
    /// </summary>
    public const string BK_TYPE = "Type";
    public const string BK_PRIZES = "Prizes";
    public const string BK_FRIENDS = "Friends";
    public const string BK_PLAYMODE = "PlayMode";
    public const string BK_MATCHNAME = "MatchName";
    public const string BK_MATCHFEE = "MatchFee";

    public const string BK_IS_CHALENGEGAME = "IsChallengeGame";
    public const string BK_5050 = "Fifty_Fifty";
    public const string BK_AUDIENCE = "Audience";
    public const string BK_DOUBLEDIP = "DoubleDip";
    public const string BK_IS_LIFELINEUSED = "IsLifelineUsed";
    public const string BK_ANSWERED_QUESTIONS = "AnsweredQuestions";
    public const string BK_ISWON = "IsWon";
    public const string BK_BONUS_SCORE = "BonusScore";
    public const string BK_TOTAL_SCORE = "TotalScore";
    /// <summary>
    /// Values can be spelled differently from names, e.g. BK_PENALTIY_SCORE is "PenaltyScore". The
    /// value is what counts.
    /// </summary>
    public const string BK_PENALTIY_SCORE = "PenaltyScore";
    public const string BK_QUESTION_SCORE = "QuestionsScore";
    public const string BK_WALKAWAY = "WalkAway";
    public const string BK_OPPONENT_ID = "OpponentId";

    public const string BK_QUESTIONIDS = "QuestionIds";
    public const string BK_INVITE = "Invite";
    public const string BK_PLAYER_ID = "PlayerId";
    public const string BK_PLAYER_NAME = "PlayerName";
    public const string BK_OPPONENT_NAME = "OpponentName";
    public const string BK_CHALLENGER_NAME = "ChallengerName";
    public const string BK_ACCEPTER_NAME = "AccepterName";
    public const string BK_CHALLENGERID = "ChallengerId";
    public const string BK_ACCEPTER_ID = "AccepterId";

    public const string BK_SKILLZ = "Skillz";
    public const string BK_MATCHFEE_TYPE = "MatchFeeType";

}
