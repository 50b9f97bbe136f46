using System.Collections.Generic;

/// <summary>
/// Holds the friends and the challenge lists shown on the challenge screen. Created with new on
/// first use, like Data.
/// </summary>
public class ChallengeController
{
    static ChallengeController instance = null;
    public static ChallengeController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ChallengeController();
            }
            return instance;
        }
    }

    public List<Friend> friendsList = new List<Friend>();
    public List<Respond_Details> response = new List<Respond_Details>();
    public List<Waiting_Details> waiting = new List<Waiting_Details>();
    public List<Result_Details> result = new List<Result_Details>();
    // Keys are "name,playerId" for friends and the player's own userName.
    public Dictionary<string, int> FriendBestScores = new Dictionary<string, int>();
    public List<string> waitingAndresponedIds = new List<string>();
    public int notificationCount = 0;

    // Sets Data.playerBestscore to the highest saved score, 0 when there is none.
    public void GetBestScore()
    {
        int best = 0;
        foreach (PlayerScore ps in Data.Instance.playerScores)
        {
            if (ps.Score > best)
            {
                best = ps.Score;
            }
        }
        Data.Instance.playerBestscore = best;
    }

    // The rank is one more than the number of friends whose best beats the player's best.
    public void GetLeaderBoardRank()
    {
        int rank = 1;
        foreach (KeyValuePair<string, int> item in FriendBestScores)
        {
            if (item.Key != Data.Instance.userName && item.Value > Data.Instance.playerBestscore)
            {
                rank++;
            }
        }
        Data.Instance.leaderboardRank = rank;
    }
}
