/*
 * Holds the player's settings, progress and score records in one instance shared across the game.
 * The record classes are marked Serializable so they can be serialized along with it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;



public struct Dummy_Waiting_Details
{
    public string name { get; set; }
    public string udid { get; set; }
}

[Serializable]
public class PlayerScore
{
    public int Score;
    public string Date;
}


[Serializable]
public class ChallengeData
{
    public int p1ChallengeScores;
    public int p2ChallengeScores;
    public string opponentNames;
    public string p2Id;
    public string p1Id;
}

[Serializable]
public class Data 
{
    #region SINGLETON PATTERN
    static Data instance = null;
    /// <summary>
    /// The instance is created on first access, and later reads return the same object.
    /// </summary>
    public static Data Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Data();
            }
            return instance;
        }
    }
    #endregion

    /// <summary>
    /// playerId and userName are copied from Globals when the instance is created. Assigning new
    /// values in Globals afterwards does not update these fields.
    /// </summary>
    public string playerId = Globals.Instance.playerId;
    public bool isMusicOn = true;
    public bool isSoundsOn = true;
    public bool isVibrationOn = true;
    /// <summary>
    /// Starts true, so a fresh instance runs the tutorial flow that ConfirmAnswer, ConfirmExit and
    /// DisplayQuestion branch on.
    /// </summary>
    public bool canShowTutorial = true;
    public bool isFirstlaunch = true;
    public string userName = Globals.Instance.userName;
    public int playerBestscore = 0;
    public int leaderboardRank=0;
    public int dummyPlayer=1;
    public List<PlayerScore> playerScores = new List<PlayerScore> ();
    public List<ChallengeData> challengeData = new List<ChallengeData>();
    public List<Dummy_Waiting_Details> dummyWaitingdetails = new List<Dummy_Waiting_Details>();
    public int matchCount=0;
    public int answeredQuestionscount=0;	
}
