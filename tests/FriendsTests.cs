// Friends: each test seeds a store, starts the server alone and runs one example per
// player against it; two questions per grade, the right answer always at option A.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so each test has its own temporary folder, store and
/// server, and each device keeps its local data in a subfolder named after it.
/// </summary>
public class FriendsTests
{
    const string Friends = "click MainScreenUIController.PlayWithFriends\nwait 2\n";
    const string Challenge = Friends + "click ChallengeFriend.OnChallengeClicked\nwait 12\n";
    /// <summary>
    /// Picks option A and confirms; every question written by Serve has its right answer first, so
    /// this is always a right answer.
    /// </summary>
    const string Right = "click OptionManager.OnOptionClicked 0\nclick ConfirmAnswer.OnConfirmClick\nwait 12\n";
    /// <summary>
    /// Leaves the round through the exit confirmation, then prints the screen the game over scores
    /// are read from.
    /// </summary>
    const string WalkAway = "click UIController.OnExitButtonClick\nclick ConfirmExit.ExitGame\nwait 4\nshow\n";
    const string Send = "click GameOver.OnSubmitButtonClick\nwait 1\n", Close = "click TPrizeScript.OnButtonClick\nwait 2\n";
    /// <summary>
    /// Makes Ann and Bob friends of each other; it starts with a comma because Serve pastes rest
    /// straight after the players object.
    /// </summary>
    const string AnnBob = ",\"friends\":{\"dev-a\":[{\"playerId\":\"dev-b\",\"name\":\"Bob\"}],\"dev-b\":[{\"playerId\":\"dev-a\",\"name\":\"Ann\"}]}";
    /// <summary>
    /// Ann's past scores; the 1320 entry matches her playerBestscore and is the one the my-best
    /// board is expected to show with its date.
    /// </summary>
    const string Scores = "{\"Score\":450,\"Date\":\"1/5/2026\\n9:10:00 AM\"},{\"Score\":1320,\"Date\":\"2/6/2026\\n8:20:00 PM\"},"
        + "{\"Score\":75,\"Date\":\"3/7/2026\\n7:30:00 AM\"}";
    string dir = ExampleRun.NewDataFolder(), server;

    /// <summary>
    /// An empty name marks a player on first launch, e.g. P("dev-c", "") gives
    /// "isFirstlaunch":true, a player who has not entered a name yet.
    /// </summary>
    static string P(string id, string name, string more = "") =>
        $"\"{id}\":{{\"playerId\":\"{id}\",\"userName\":\"{name}\",\"canShowTutorial\":false,\"isFirstlaunch\":{(name == "" ? "true" : "false")}{more}}}";

    /// <summary>
    /// A challenge from Ann to p2 with one question id, Ann waiting and p2's status as given; each
    /// store gives its challenges different epoch ids.
    /// </summary>
    static string Live(string p2, string p2Name, int p1Score, int p2Score, string p2Status, int epoch) => "{\"p1Id\":\"dev-a\",\"p2Id\":\"" + p2
        + "\",\"createdOn\":\"2026-01-01T00:00:00Z\",\"p1Score\":" + p1Score + ",\"p2Score\":" + p2Score + ",\"p1Status\":\"Waiting\",\"p2Status\":\""
        + p2Status + "\",\"p1Name\":\"Ann\",\"p2Name\":\"" + p2Name + "\",\"questionIds\":\"101\",\"epochId\":" + epoch + ",\"isArchived\":0}";

    // Seeds the store (Ann dev-a, Bob dev-b, and more players) and the content, then starts the server.
    void Serve(string players = "", string rest = "")
    {
        string content = Path.Combine(dir, "content");
        Directory.CreateDirectory(content);
        File.WriteAllText(Path.Combine(content, "public.json"), "{\"playWirhFriends_Android\":true,\"supportedVersions_Android\":\"1.0\"}");
        // Two questions per grade 1 to 15 with ids g*100+n, so grade 3 gives 301 and 302; the
        // right answer comes first, then three wrong ones.
        var questions = Enumerable.Range(1, 15).SelectMany(g => new[] { 1, 2 }.Select(n => "{\"category_id\":1,\"question_id\":"
            + (g * 100 + n) + ",\"clue\":\"Q" + g + "?\",\"subject\":[],\"grade\":" + g + ",\"keywords\":[],\"answers\":["
            + "{\"text\":\"Right\",\"correct\":true}" + string.Concat(Enumerable.Repeat(",{\"text\":\"Wrong\",\"correct\":false}", 3)) + "]}"));
        File.WriteAllText(Path.Combine(content, "questions.json"), "{\"questions\":[" + string.Join(",", questions) + "]}");
        // players and rest are raw JSON, so each must start with a comma when not empty; rest
        // lands at the top level after players.
        File.WriteAllText(Path.Combine(dir, "store.json"), "{\"players\":{" + P("dev-a", "Ann", ",\"playerScores\":[" + Scores + "],\"playerBestscore\":1320")
            + "," + P("dev-b", "Bob", ",\"playerBestscore\":700") + players + "}" + rest + "}");
        server = GameServer.Server.Start(content, Path.Combine(dir, "store.json"));
    }

    /// <summary>
    /// A six-second wait comes first and quit last, so each run ends on its own.
    /// </summary>
    string Run(string device, string commands) =>
        ExampleRun.Run("wait 6\n" + commands + "quit\n", "--server", server, "--data", Path.Combine(dir, device), "--device", device);

    /// <summary>
    /// Parsed again on each use, so it shows what the server wrote during earlier runs.
    /// </summary>
    JsonNode Store => JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "store.json")));

    /// <summary>
    /// Takes the first matching link; \S+ ends each parameter at whitespace.
    /// </summary>
    static string InviteLink(string output) => Regex.Match(output, @"http://\S+/index\.html\?a=\S+&b=\S+").Value;

    [Fact]
    public void InviteSharesLinkThenPracticeChallengeWithNextOnly()
    {
        Serve();
        // Ann opens friends, which prints the invite link, plays a practice round, walks away,
        // then taps submit and next on the game over screen.
        string o = Run("dev-a", Friends + "click StartGameMenu.OnStartButtonClick\nwait 12\n" + WalkAway
            + "click GameOver.OnSubmitButtonClick\nclick GameOver.OnNextButtonClick\nwait 1\nclick TPrizeScript.OnButtonClick\nwait 1\n");
        Assert.EndsWith("/content/prod/index.html?a=Ann&b=dev-a", InviteLink(o));
        Assert.Contains("\"IsChallengeGame\":\"Invite_Game\"", o);
        Assert.Contains("[tap] GameOver.OnSubmitButtonClick: submitButton is not on screen", o);
        Assert.Matches(@"\[ad\] interstitial shown\n\[scene\] Main", o);
        // Friend 1 was played: the next practice opponent is Friend 2.
        Assert.Contains("\"dummyPlayer\":2", File.ReadAllText(Path.Combine(dir, "dev-a/PlayerData/PlayerData")));
        // A completed share from the phone starts a practice challenge, whose questions load on Start.
        o = Run("dev-a", "call MainScreenUIController.ShareCompletionHandler YES\nwait 1\nclick StartGameMenu.OnStartButtonClick\nwait 3\n");
        Assert.Contains("[scene] Gameplay", o);
    }

    [Fact]
    public void DeepLinkMakesFriendsBothWays_KeptUntilNameEntered()
    {
        Serve("," + P("dev-c", ""));
        string link = InviteLink(Run("dev-a", Friends));
        // Bob opening Ann's link makes each a friend of the other in the store.
        Run("dev-b", "click UnityDeeplinks.onDeeplink " + link + "\nwait 1\n");
        Assert.Equal("Ann", (string)Store["friends"]["dev-b"][0]["name"]);
        Assert.Equal("Bob", (string)Store["friends"]["dev-a"][0]["name"]);
        // A second link before the name: the later one stands.
        string o = Run("dev-c", "click UnityDeeplinks.onDeeplink " + link + "\nclick UnityDeeplinks.onDeeplink " + link.Replace("a=Ann&b=dev-a", "a=Bob&b=dev-b")
            + "\nwait 1\nclick UserNamePanel.GetName Cid\nclick UserNamePanel.OnOkButtonClick\nwait 1\n");
        // The friend request must follow the name confirmation; if it is absent IndexOf gives -1
        // and the check fails.
        Assert.True(o.IndexOf("_SetFriend {") > o.IndexOf("> click UserNamePanel.OnOkButtonClick"));
        Assert.Equal("Bob", (string)Store["friends"]["dev-c"].AsArray().Single()["name"]);
        // Bob's list holds Ann first and Cid second.
        Assert.Equal("Cid", (string)Store["friends"]["dev-b"][1]["name"]);
        // A name with quotes and an accent reaches the server as it was written.
        Run("dev-b", "click UnityDeeplinks.onDeeplink " + link.Replace("a=Ann&b=dev-a", "a=" + System.Uri.EscapeDataString("Zoë \"Jo\"") + "&b=dev-e") + "\nwait 1\n");
        Assert.Equal("Zoë \"Jo\"", (string)Store["friends"]["dev-b"][2]["name"]);
    }

    [Fact]
    public void ChallengeSendsScoreAndQuestions_WaitingPushReminderAndRematch()
    {
        Serve(rest: AnnBob);
        // Ann challenges Bob, answers one right, walks away, sends, closes the prize screen,
        // reminds Bob, then challenges him again while the first is still waiting.
        string o = Run("dev-a", Challenge + Right + WalkAway + Send + Close + Friends + "show\nclick RemindFriend.OnRemindClicked\n"
            + "click ChallengeFriend.OnChallengeClicked\nwait 12\n" + WalkAway + Send);
        // Only output before the reminder is searched, so this is the first round's score.
        int score = ExampleRun.Shown(o.Substring(0, o.IndexOf("OnRemindClicked")), "GameOverScreen(Clone)/scoreText");
        // Fifteen question ids, the first from grade 1 (a 1 and two digits), and epoch 0 for a new
        // challenge.
        Assert.Matches("\"Waiting\",\"score\":\"" + score + "\",\"questionIds\":\"1\\d\\d(,\\d+){14}\",\"epochId\":\"0\"", o);
        Assert.Contains("\"dev-b\"},\"tag\":\"challenge-android\",\"pushPayload\":{\"message\":\"Ann has challenged you", o);
        Assert.Contains("contentChallenge/FriendStatus_Challenge(Clone)/name: Bob", o);
        Assert.Contains("contentWaiting/FriendStatus_Waiting(Clone)/name: Bob", o);
        Assert.Contains("Ann has reminded you", o);
        // The rematch updates the waiting challenge.
        var c = Store["challenges"].AsArray().Single();
        // The store holds one challenge; the rematch reuses its ids and epoch with score 0, as
        // that round was left unanswered.
        Assert.Contains("\"score\":\"0\",\"questionIds\":\"" + c["questionIds"] + "\",\"epochId\":\"" + c["epochId"] + "\"", o);
        Assert.Contains("NotificationImage(Clone)/notificationCounttext: 1", Run("dev-b", "show\n"));
        // A challenge gone from the server leaves the waiting tab at the next refresh.
        o = Run("dev-a", "call ServerController.DeleteChallenge true dev-a dev-b\nwait 1\npause\nresume\nwait 1\n" + Friends + "show\n");
        Assert.DoesNotContain("FriendStatus_Waiting", o);
    }

    [Fact]
    public void RespondPlaysSameQuestions_ResultPanelServerAndPush()
    {
        Serve(rest: AnnBob);
        // Ann sends a challenge without answering, so her score is 0.
        Run("dev-a", Challenge + WalkAway + Send);
        string o = Run("dev-b", "show\n" + Friends + "show\nclick ChallengeRespond.OnRespondClicked\nwait 12\n" + Right + WalkAway
            + "click ResultPanel.OnShareButtonClick\nwait 1\n");
        Assert.Contains("notificationCounttext: 1", o);
        Assert.Contains("contentRespond/FriendStatus_Respond(Clone)/name: Ann", o);
        string played = o.Substring(o.IndexOf("> click ChallengeRespond"));
        var c = Store["challenges"][0];
        // Each stored question id must have been loaded after Bob's respond tap, so both played
        // the same questions.
        Assert.All(((string)c["questionIds"]).Split(','), id => Assert.Contains("/Q" + id + ".enc", played));
        int score = ExampleRun.Shown(o, "player_1_Score");
        Assert.Contains("titleText: Bob WON !", o);
        Assert.Contains("Player_2_Score: 0", o);
        Assert.Equal("WON", (string)c["p2Status"]);
        Assert.Equal(score, (int)c["p2Score"]);
        Assert.Contains("\"dev-a\"},\"tag\":\"result-android\"", o);
        Assert.Contains("[share]  I just won against Ann", o);
    }

    [Fact]
    public void ResultsTabWonTieLost_ArchivedAndKeptInPlayerData()
    {
        // Three finished challenges from p2's side: Bob lost, Cid tied, Dan won; Ann should see
        // the opposite for each.
        Serve("," + P("dev-c", "Cid") + "," + P("dev-d", "Dan"), AnnBob + ",\"challenges\":[" + Live("dev-b", "Bob", 500, 200, "LOST", 1000) + ","
            + Live("dev-c", "Cid", 300, 300, "TIE", 1001) + "," + Live("dev-d", "Dan", 100, 400, "WON", 1002) + "]");
        // A tie row is expected with the opponent name Match rather than Cid.
        const string rows = "(?s)opponentName: Bob\n.*status: WON\n.*playerScore: 500\n.*opponentScore: 200\n.*opponentName: Match\n.*status: TIE\n.*"
            + "playerScore: 300\n.*opponentScore: 300\n.*opponentName: Dan\n.*status: LOST\n.*playerScore: 100\n.*opponentScore: 400";
        Assert.Matches(rows, Run("dev-a", Friends + "show\n"));
        Assert.All(Store["challenges"].AsArray(), c => Assert.Equal(1, (int)c["isArchived"]));
        Assert.Contains("{\"p1ChallengeScores\":500,\"p2ChallengeScores\":200,\"opponentNames\":\"Bob\"", Store["players"]["dev-a"].ToJsonString());
        // The second visit shows the same rows without sending them again, as they are now kept in
        // Ann's player data.
        string o = Run("dev-a", Friends + "show\n");
        Assert.Matches(rows, o);
        Assert.DoesNotContain("SetChallenge", o);
    }

    [Fact]
    public void LeaderboardRanksFriendsWithOwnBest_MyBestShareAndPrizes()
    {
        // Cid's best is 100, Dan has none; only Ann has friends, so Dan gets the alert at the end.
        Serve("," + P("dev-c", "Cid", ",\"playerBestscore\":100") + "," + P("dev-d", "Dan"),
            ",\"friends\":{\"dev-a\":[{\"playerId\":\"dev-b\",\"name\":\"Bob\"},{\"playerId\":\"dev-c\",\"name\":\"Cid\"}]}");
        string o = Run("dev-a", "click MainScreenUIController.OnLeaderBoardClick\nwait 1\nshow\nclick LeaderBoard.OnMyBestClick\nwait 1\nshow\n"
            + "click MyBestBoard.OnExitClick\nwait 1\nshow\nclick LeaderBoard.ShareLeaderBoard\nwait 1\nclick LeaderBoard.OnPrizeButtonClick\nwait 2\n");
        Assert.Matches("(?s)rank: 1\n.*name: Ann\n.*score: 1320\n.*rank: 2\n.*name: Bob\n.*score: 700\n.*rank: 3\n.*name: Cid\n.*score: 100\n", o);
        Assert.Contains("createEvent MyBest", o);
        Assert.Matches("MyBestBoard\\(Clone\\)/bestScore: 1,320\n.*MyBestBoard\\(Clone\\)/date: 2/6/2026 8:20:00 PM\n", o);
        // Only the second show prints the board; after its exit it is gone.
        Assert.Single(Regex.Matches(o, "MyBestBoard\\(Clone\\)/bestScore"));
        Assert.Contains("[share] Here's my current position", o);
        Assert.Matches("\\[skillz\\] launch\n\\[scene\\] Main\n(.*\n)*\\[skillz\\] match begins 1\n(.*\n)*.*Skillz_StartGame", o);
        Assert.Contains("[alert] Challenge your friends and see how you rank against them", Run("dev-d", "click MainScreenUIController.OnLeaderBoardClick\nwait 1\n"));
    }

    [Fact]
    public void ExpiredChallenge_LostByResponderAndArchived()
    {
        // Bob never answered (empty p2Status, score 0); the test expects no respond row, a loss
        // for Bob and the challenge archived.
        Serve(rest: AnnBob + ",\"challenges\":[" + Live("dev-b", "Bob", 500, 0, "", 1003) + "]");
        string o = Run("dev-b", Friends + "show\n");
        Assert.DoesNotContain("FriendStatus_Respond", o);
        Assert.Matches("(?s)opponentName: Ann\n.*status: LOST\n.*playerScore: 0\n.*opponentScore: 500", o);
        Assert.Equal("LOST", (string)Store["challenges"][0]["p2Status"]);
        Assert.Equal(1, (int)Store["challenges"][0]["isArchived"]);
    }
}
