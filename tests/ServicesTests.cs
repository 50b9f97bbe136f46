// Analytics and push on the device, the session kept, the bundled questions, and
// ServerController's other public calls, each driven through the example.
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test seeds its own data folder, runs the example with a script of commands, and then checks
/// the printed log and, where saving matters, the JSON files left in that folder.
/// </summary>
public class ServicesTests
{
    /// <summary>
    /// This is a stored player written as a property fragment keyed by its id, so tests can join
    /// several into the "players" object. Both the tutorial flag and the first-launch flag are
    /// false.
    /// </summary>
    const string Ann = "\"p-a\":{\"playerId\":\"p-a\",\"userName\":\"Ann\",\"canShowTutorial\":false,\"isFirstlaunch\":false}";
    const string Bob = "\"p-b\":{\"playerId\":\"p-b\",\"userName\":\"Bob\",\"canShowTutorial\":false,\"isFirstlaunch\":false}";

    /// <summary>
    /// Writes the JSON as server-store.json in a new folder and returns that folder to pass as
    /// --data. The same file is read back after a run to see what the server kept.
    /// </summary>
    static string Store(string json)
    {
        string dir = ExampleRun.NewDataFolder();
        File.WriteAllText(Path.Combine(dir, "server-store.json"), json);
        return dir;
    }

    /// <summary>
    /// Reads server-store.json after a run and returns players[id]. GetProperty throws if either
    /// level is missing, so a lost player fails the test instead of giving a default.
    /// </summary>
    static JsonElement StoredPlayer(string dir, string id)
    {
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "server-store.json"))).RootElement.GetProperty("players").GetProperty(id);
    }

    [Fact]
    public void AnalyticsAndPushReachTheDevice()
    {
        // Ann (p-a) plays on the device and Bob is her only friend, which gives the friends mode
        // someone to challenge.
        string data = Store("{\"players\":{" + Ann + "," + Bob + "},\"friends\":{\"p-a\":[{\"playerId\":\"p-b\",\"name\":\"Bob\"}]}}");
        // The commands run in order: settings are opened and closed, the analytics calls are made
        // directly, a friends game is challenged and submitted, and then Terminate is called.
        string output = ExampleRun.Run("wait 5\nclick MainScreenUIController.OnSettingsClick\nclick SettingsPanel.OnExitClick\n"
            + "call ServerController.OnReceivingPushPrefernce NO\ncall PelsaTec.SetUserInfo {\"Level\":3}\ncall PelsaTec.GetUserInfo\n"
            + "call PelsaTec.DisableUser true\ncall PelsaTec.GetAchivements\ncall PelsaTec.GetInbox\ncall PelsaTec.BuildEnhancedPushNotification {\"message\":\"Hi\"} true\n"
            + "click MainScreenUIController.PlayWithFriends\nwait 2\nclick ChallengeFriend.OnChallengeClicked\nwait 35\nclick GameOver.OnSubmitButtonClick\nwait 1\n"
            + "call PelsaTec.Terminate\nquit\n", "--data", data, "--device", "p-a");

        Assert.Contains("[analytics] startPelsaTecEngine\n[analytics] -> Upshot.onAuthenticationSuccess_Android()", output);
        // The session sends setUserInfo several times, but the push token goes out in exactly one
        // of them.
        Assert.Single(Regex.Matches(output, "setUserInfo \\{\"token\":\"push-token-p-a\"\\}"));
        Assert.Contains("[analytics] createPageViewEvent Home", output);
        Assert.Contains("[analytics] createEvent Settings", output);
        Assert.Contains("[analytics] setUserInfo {\"PushPreference\":\"False\"}", output);
        // The pattern fixes the merged order: token and userName come first, and PushPreference
        // comes before Level, which was set later.
        Assert.Matches("GetUserInfo -> \\{\"token\":\"push-token-p-a\",\"userName\":\"Ann\".*\"PushPreference\":\"False\",\"Level\":3\\}", output);
        Assert.Contains("[analytics] disableUser True\n[analytics] -> Upshot.disableUser_Android(True)", output);
        Assert.Contains("[analytics] getAchievements\n[call] PelsaTec.GetAchivements -> []", output);
        Assert.Contains("[analytics] getInbox\n[call] PelsaTec.GetInbox -> []", output);
        Assert.Contains("[push] enhanced {\"message\":\"Hi\"}", output);
        Assert.Contains("[analytics] createEvent PlayMode {\"Type\":\"Friends\"}", output);
        // The script clicks no answer, so both scores are 0, and the opponent is the friend who
        // was challenged.
        Assert.Matches("createEvent EndGame \\{\"PlayMode\":\"Friends\".*\"TotalScore\":0,\"PenaltyScore\":0,.*\"OpponentId\":\"p-b\"", output);
        Assert.Contains("[analytics] createEvent Challenge {\"OpponentId\":\"p-b\",\"OpponentName\":\"Bob\"", output);
        // The challenge push is addressed to Bob's PlayerID with the android tag, and its instant
        // status then comes back as True.
        Assert.Matches("\\[push\\] \\{\"userInfo\":\\{\"PlayerID\":\"p-b\"\\},\"tag\":\"challenge-android\".*\\n\\[analytics\\] -> Upshot.instantPushStatus_Android\\(True\\)", output);
        Assert.Contains("[analytics] terminate", output);
    }

    [Fact]
    public void SessionSavedOnPauseRestoredAndPausedTimeCharged()
    {
        // The player is new, with an empty name and isFirstlaunch true, so the name is typed into
        // UserNamePanel before the menus are used.
        string data = Store("{\"players\":{\"p-s\":{\"playerId\":\"p-s\",\"userName\":\"\",\"canShowTutorial\":false,\"isFirstlaunch\":true}}}");
        // The run ends while paused, as a phone in the background is stopped: only the pause saved.
        string first = ExampleRun.Run("wait 5\nclick UserNamePanel.GetName Zoe\nclick UserNamePanel.OnOkButtonClick\nclick MainScreenUIController.OnSettingsClick\n"
            + "click SettingsPanel.OnSoundButtonClick\nclick SettingsPanel.OnVibrationClick\nclick SettingsPanel.OnExitClick\nclick MainScreenUIController.PlayWithFriends\nwait 2\n"
            + "click StartGameMenu.OnStartButtonClick\nwait 12\nshow\npause\nwait 2\nresume\nshow\nwait 20\npause\n", "--data", data, "--device", "p-s");
        // Reads one countDownTimer value per show. The two-second pause between them still counts
        // against the timer, so the drop between the readings must be between 2 and 5.
        int[] timer = Regex.Matches(first, "countDownTimer: (\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        // The first run has exactly two shows, so exactly two readings are expected.
        Assert.Equal(2, timer.Length);
        Assert.InRange(timer[0] - timer[1], 2, 5);
        // The 20 seconds after resuming reach the friends end page before the final pause stops
        // the run.
        Assert.Contains("[analytics] createPageViewEvent Friends_EndGame", first);

        // The second run uses the same data folder, so it starts from whatever the first run's
        // pause saved.
        string second = ExampleRun.Run("wait 5\nclick MainScreenUIController.OnSettingsClick\nshow\nquit\n", "--data", data, "--device", "p-s");
        // On start the saved session is posted to the server, with sound off and the name Zoe, in
        // that field order.
        Assert.Matches("POST \\S+_SetPlayerData .*\"isSoundsOn\":false.*\"userName\":\"Zoe\"", second);
        // The stored name is now Zoe, so the name entry panel does not come back.
        Assert.DoesNotContain("EnterNamePanel", second);
        Assert.Contains("soundText: OFF", second);
        Assert.Contains("vibrationText: OFF", second);
        JsonElement stored = StoredPlayer(data, "p-s");
        Assert.Equal("Zoe", stored.GetProperty("userName").GetString());
        Assert.False(stored.GetProperty("isSoundsOn").GetBoolean());
        // The one friends game played in the first run left exactly one score entry.
        Assert.Equal(1, stored.GetProperty("playerScores").GetArrayLength());
    }

    [Fact]
    public void QuitSavesOnlyOnceConnected()
    {
        string data = Store("{\"players\":{" + Ann + "}}");
        // The local save lands at PlayerData/PlayerData inside the data folder.
        string file = Path.Combine(data, "PlayerData", "PlayerData");
        ExampleRun.Run("quit\n", "--data", data, "--device", "p-a");
        // Quitting at once, before the 5-second wait, writes no local file.
        Assert.False(File.Exists(file));
        // After the wait the player is loaded, so quitting saves the music toggle together with
        // the server name Ann.
        ExampleRun.Run("wait 5\nclick MainScreenUIController.OnSettingsClick\nclick SettingsPanel.OnMusicButtonClick\nquit\n", "--data", data, "--device", "p-a");
        Assert.Contains("\"isMusicOn\":false", File.ReadAllText(file));
        Assert.Contains("\"userName\":\"Ann\"", File.ReadAllText(file));
    }

    [Fact]
    public void BundledQuestionsArePlayed()
    {
        string data = Store("{\"players\":{" + Ann + "}}");
        // A separate folder, passed as --streaming, holds the bundled data.json.
        string streaming = ExampleRun.NewDataFolder();
        // Fifteen questions of our own; the right answer of question n is at n % 4.
        string questions = string.Join(",", Enumerable.Range(1, 15).Select(n => "{\"category_id\":1,\"name\":\"General\",\"round\":\"main\",\"question_id\":" + (900 + n)
            + ",\"clue\":\"Bundled question " + n + "?\",\"lead_in\":\"\",\"subject\":[\"General\"],\"order\":1,\"grade\":" + n + ",\"keywords\":[\"k\"],\"answers\":["
            + string.Join(",", Enumerable.Range(0, 4).Select(a => "{\"text\":\"" + (a == n % 4 ? "Right" : "Wrong") + a + "\",\"correct\":" + (a == n % 4 ? "true" : "false") + "}")) + "]}"));
        File.WriteAllText(Path.Combine(streaming, "data.json"), "{\"questions\":[" + questions + "]}");
        // Question 1's right answer is at 1 % 4 = 1, so clicking option 1 and confirming is
        // correct. That scores 200 and moves on to question 2.
        string output = ExampleRun.Run("wait 5\ncall ClueManager.LoadLocalQuestions\nclick MainScreenUIController.PlayWithFriends\nwait 2\n"
            + "click StartGameMenu.OnStartButtonClick\nwait 12\nshow\nclick OptionManager.OnOptionClicked 1\nclick ConfirmAnswer.OnConfirmClick\nwait 12\nshow\nquit\n",
            "--data", data, "--device", "p-a", "--streaming", streaming);
        // Keeps only the log that follows the LoadLocalQuestions call, so nothing printed during
        // start-up counts toward the checks.
        string played = output.Substring(output.IndexOf("> call ClueManager.LoadLocalQuestions"));
        Assert.DoesNotContain(".enc", played);
        Assert.Contains("[scene] Gameplay", played);
        Assert.Matches("question: +Bundled question 1\\?", played);
        Assert.Matches("question: +Bundled question 2\\?", played);
        // For question 2 the right answer sits at 2 % 4 = 2, which is option C, and its text reads
        // Right2.
        Assert.Contains("OptionC/Text:  Right2", played);
        Assert.Contains("scoreText: 200", played);
    }

    [Fact]
    public void ServerCallsReachTheServerAndComeBack()
    {
        string data = Store("{\"players\":{" + Ann + "," + Bob + "}}");
        // GetQuestion takes an id and a grade, ChallengePlayer takes no arguments, and
        // SetChallenge and DeleteChallenge take the flag and player fields shown.
        string output = ExampleRun.Run("wait 5\ncall ServerController.GetQuestion 502 5\ncall ServerController.ChallengePlayer\n"
            + "call ServerController.SetChallenge true p-a p-b Ann Bob Waiting 700 101 0\ncall ServerController.DeleteChallenge true p-a p-b\nquit\n",
            "--data", data, "--device", "p-a");
        // The arguments 502 and 5 become G5/Q502.json under content/test.
        Assert.Matches("GET https://cdn.gamecontent.example/\\S+/content/test/G5/Q502.json", output);
        Assert.Matches("\\[call\\] ServerController.GetQuestion -> \\{.*\"question_id\":502", output);
        // ChallengePlayer sends Ann as p1 with an empty Guid as p2Id, and the server answers OK
        // with a numeric epochId.
        Assert.Matches("\"p1Id\":\"p-a\",\"p2Id\":\"00000000-0000-0000-0000-000000000000\",\"p1Name\":\"Ann\".*\\n\\[http\\] <- 200 \\{\"result\":\"OK\",\"epochId\":\\d+\\}", output);
        // The delete request gets OK, and DeleteChallenge returns True.
        Assert.Matches("\"status\":\"AlphaBravo\"\\}\\n\\[http\\] <- 200 \\{\"result\":\"OK\"\\}\\n\\[call\\] ServerController.DeleteChallenge -> True", output);
        JsonElement challenges = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "server-store.json"))).RootElement.GetProperty("challenges");
        // After the set and the delete, the store holds only the challenge that ChallengePlayer
        // created.
        Assert.Equal(new[] { "00000000-0000-0000-0000-000000000000" }, challenges.EnumerateArray().Select(c => c.GetProperty("p2Id").GetString()));
    }

    [Fact]
    public void GetQuestionAnswersOnlyWhenConnectedAndFound()
    {
        string data = Store("{\"players\":{" + Ann + "}}");
        // The first GetQuestion runs before the 5-second wait and sends no request. The second
        // asks for an id that has no file.
        string output = ExampleRun.Run("call ServerController.GetQuestion 101 1\nwait 5\ncall ServerController.GetQuestion 999 1\nquit\n", "--data", data, "--device", "p-a");
        Assert.DoesNotContain("content/test/G1/Q101.json", output);
        Assert.Contains("content/test/G1/Q999.json\n[http] <- 404", output);
        // Neither call logs a result, so nothing is returned when there is no connection or when
        // the server answers 404.
        Assert.DoesNotContain("[call] ServerController.GetQuestion ->", output);
    }
}
