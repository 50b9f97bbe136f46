/// <summary>
/// Entries of ChallengeController's lists. Classes, so callers edit them in place.
/// </summary>
public class Waiting_Details
{
    public string name;
    public string udid;
    public int epochID;
}

public class Respond_Details
{
    public string name;
    public string userStatus;
    public string p1Id;
    public string p2Id;
    public int score;
    public string questionIds;
    public int epochID;
}

public class Result_Details
{
    public string opponentName;
    public string p2Id;
    public string p1Id;
    public int opponentScore;
    public int playerScore;
    public string status;
    public int epochID;
}
