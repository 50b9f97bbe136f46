// Start-up, tutorial, player name, settings, exit and offline, driven through the example.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test runs the example in a fresh data folder, sometimes with a seeded player or an
/// alternative content or server, and then checks the printed log and the saved files.
/// </summary>
public class StartTests
{
    /// <summary>
    /// Builds a --content folder from the copied questions.json. A public.json is added only when
    /// publicJson is not null, so passing null leaves the game info out.
    /// </summary>
    static string Content(string publicJson)
    {
        string dir = ExampleRun.NewDataFolder();
        File.Copy(Path.Combine(AppContext.BaseDirectory, "content", "questions.json"), Path.Combine(dir, "questions.json"));
        if (publicJson != null)
        {
            File.WriteAllText(Path.Combine(dir, "public.json"), publicJson);
        }
        return dir;
    }

    [Fact]
    public void NewPlayerIsCreatedOnTheServerAndStartsTheTutorial()
    {
        // The folder starts empty, so the server's GetPlayerData answers with result 404 and a new
        // player is created.
        string data = ExampleRun.NewDataFolder();
        string output = ExampleRun.Run("wait 15\nshow\nquit\n", "--data", data);
        Assert.Contains("_GetPlayerData {", output);
        Assert.Contains("<- 200 {\"result\":\"404\"}", output);
        Assert.Contains("_GetChallenges {", output);
        Assert.Contains("_GetFriends {", output);
        Assert.Contains("[scene] Gameplay", output);
        Assert.Contains("Questions get harder as you progress up the Money Tree", output);
        // Without --device, the player is stored under the id device-1.
        Assert.Contains("\"device-1\":{\"playerId\":\"device-1\"", File.ReadAllText(Path.Combine(data, "server-store.json")));
    }

    [Fact]
    public void StartUpErrorsShowTheirAlertAndOkActsOnIt()
    {
        // The CDN has no game info: the connection fails and OK closes the game.
        string output = ExampleRun.Run("wait 5\nshow\nclick NoInternetConnection.OnOkButtonClick\n",
            "--data", ExampleRun.NewDataFolder(), "--content", Content(null));
        // The connection alert appears while the splash screen is still showing, and start-up
        // stops before any player data is requested.
        Assert.Contains("[alert] Connection Failed | The game will close", output);
        Assert.Contains("[show] scene SplashScreen", output);
        Assert.Contains("[app] quit", output);
        Assert.DoesNotContain("GetPlayerData", output);

        // This version is not supported any more: the update alert opens the store.
        output = ExampleRun.Run("wait 5\nclick NoInternetConnection.OnOkButtonClick\n",
            "--data", ExampleRun.NewDataFolder(), "--content", Content("{\"playWirhFriends_Android\":true,\"supportedVersions_Android\":\"0.9,2.0\"}"));
        // The version list in this public.json leads to the update alert, and OK then opens the
        // store link and quits.
        Assert.Contains("[alert] Good News! | There is a new version available.", output);
        Assert.Contains("[url] https://itunes.apple.com/", output);
        Assert.Contains("[app] quit", output);
        // Start-up stops at the alert, so the table of contents is never fetched.
        Assert.DoesNotContain("TOC.json", output);
    }

    [Fact]
    public void WithNothingListeningTheNoInternetAlertPausesTheGame()
    {
        // The server address is a local port that nothing answers on.
        string output = ExampleRun.Run("wait 4\nshow\nquit\n", "--data", ExampleRun.NewDataFolder(), "--server", "http://127.0.0.1:9", "--speed", "1");
        Assert.Contains("[alert] No Internet! | This game requires a network connection to play.", output);
        // Paused: the splash screen's two-second wait never ends, so nothing is requested.
        Assert.DoesNotContain("[http]", output);
        Assert.Contains("[show] scene SplashScreen", output);
    }

    /// <summary>
    /// The script covers the lesson taps, a wrong answer with the retry lifeline, 50:50, the
    /// audience poll, walking away with the exit button, and the game-over submit. Its waits set
    /// how far each step gets.
    /// </summary>
    const string Tutorial = @"wait 12
click TLifelineScript.OnScreenTap
wait 10
click TLifelineScript.OnScreenTap
wait 1
click OptionManager.OnOptionClicked 0
wait 1
click ConfirmAnswer.OnConfirmClick
wait 15
click TLifelineScript.OnScreenTap
wait 1
click LifeLinesHandler.OnRetryAnswerClick
wait 1
click OptionManager.OnOptionClicked 0
wait 2
click OptionManager.OnOptionClicked 1
wait 20
click LifeLinesHandler.On5050ButtonClick
wait 1
show
click OptionManager.OnOptionClicked 0
wait 20
click LifeLinesHandler.OnAudiencePollButtonClick
wait 2
show
click OptionManager.OnOptionClicked 0
wait 5
show
click UIController.OnExitButtonClick
wait 1
click TLifelineScript.OnScreenTap
wait 1
click TLifelineScript.OnScreenTap
wait 6
show
click TLifelineScript.OnScreenTap
wait 1
click TLifelineScript.OnScreenTap
wait 1
click TLifelineScript.OnScreenTap
wait 4
click GameOver.OnSubmitButtonClick
wait 3
show
";

    [Fact]
    public void TutorialRunsToMainAndIsRememberedAndTheResetReplaysIt()
    {
        string data = ExampleRun.NewDataFolder();
        string output = ExampleRun.Run(Tutorial + "quit\n", "--data", data);
        // 50:50 leaves the right answer A and D; the poll gives the lesson's numbers.
        Assert.Contains("[show] Canvas/options(Clone)/OptionD/Text: Kevin Mitnick", output);
        Assert.DoesNotContain("OptionB/Text: Edward Snowden", output);
        Assert.Contains("OptionA/PollText: 60%", output);
        Assert.Contains("it can be better to Walk Away than guess.", output);
        // Walking away in the lesson shows a penalty of -1,000 on the game-over screen.
        Assert.Contains("[show] Canvas/GAmeOverScreen(Clone)/penalityScoreText: -1,000", output);
        Assert.Contains("Points earned for correct answers.", output);
        Assert.Contains("[scene] Main", output);
        Assert.Contains("[show] Canvas/EnterNamePanel(Clone)", output);
        Assert.DoesNotContain("[tap]", output);

        // The next start goes to Main; the reset button replays the tutorial.
        output = ExampleRun.Run("wait 10\nclick UserNamePanel.OnCloseButtonClick\nclick MainScreenUIController.OnResetButtonClick\nwait 12\nshow\n", "--data", data);
        Assert.Contains("[scene] Main", output);
        Assert.Contains("[scene] Gameplay", output);
        Assert.Contains("Questions get harder as you progress up the Money Tree", output);
    }

    [Fact]
    public void NameIsRequiredStoredAndChangedFromSettings()
    {
        string data = ExampleRun.NewDataFolder();
        // A stored device-1 with an empty name makes the name panel required.
        ExampleRun.SeedPlayer(data, "device-1", "");
        string output = ExampleRun.Run(@"wait 8
click UserNamePanel.OnOkButtonClick
wait 1
call UserNamePanel.GetName Bo Lí
click UserNamePanel.OnOkButtonClick
wait 1
show
click MainScreenUIController.OnSettingsClick
click SettingsPanel.OnProfileButtonClick
wait 1
show
click UserNamePanel.OnOkButtonClick
quit
", "--data", data);
        // Pressing OK with no name entered gives this alert.
        Assert.Contains("[alert] Please Enter your Name", output);
        Assert.Contains("[show] Canvas/EnterNamePanel(Clone)/userinput (input): Bo Lí", output);
        // Exactly two: one when the name is first saved and one when OK is pressed again from the
        // settings profile panel.
        Assert.Equal(2, Regex.Matches(output, Regex.Escape("[analytics] setUserInfo {\"userName\":\"Bo Lí\"}")).Count);
        Assert.Contains("\"userName\":\"Bo Lí\"", File.ReadAllText(Path.Combine(data, "PlayerData", "PlayerData")));
        // The next start sends the name to the server as typed.
        ExampleRun.Run("wait 8\nquit\n", "--data", data);
        // The following start posts the saved name, and the server stores it unchanged, accents
        // included.
        Assert.Contains("\"userName\":\"Bo Lí\"", File.ReadAllText(Path.Combine(data, "server-store.json")));
    }

    [Fact]
    public void SettingsToggleAndAreSavedLinksOpenAndTheBackKeyOffersExit()
    {
        string data = ExampleRun.NewDataFolder();
        ExampleRun.SeedPlayer(data, "device-1", "Ann");
        string output = ExampleRun.Run(@"wait 8
show
click MainScreenUIController.OnSettingsClick
click SettingsPanel.OnMusicButtonClick
click SettingsPanel.OnSoundButtonClick
click SettingsPanel.OnVibrationClick
click SettingsPanel.OnPrivacyButtonClick
click SettingsPanel.OnTermofSerivceClick
click SettingsPanel.OnInfoButtonClick
click SettingsPanel.OnSupport
show
click SettingsPanel.OnVibrationClick
click SettingsPanel.OnExitClick
key Escape
wait 1
show
quit
", "--data", data);
        // Splitting on the scene header leaves shows[1], shows[2] and shows[3] holding the three
        // show outputs in order, with shows[0] holding the lines before the first one.
        string[] shows = output.Split("[show] scene Main");
        Assert.Contains("[show] music: menuMusic", shows[1]);
        Assert.DoesNotContain("[show] music:", shows[2]);
        Assert.Contains("soundText: OFF", shows[2]);
        Assert.Contains("musicText: OFF", shows[2]);
        Assert.Contains("vibrationText: OFF", shows[2]);
        Assert.Contains("[url] https://www.publisher.example/corp/privacy.html", output);
        Assert.Contains("[url] https://www.publisher.example/corp/tos.html", output);
        Assert.Contains("/content/prod/FAQ.html", output);
        Assert.Contains("[url] mailto:support@publisher.example", output);
        // Closed with its button, the settings panel gives the back key back to the exit popup.
        Assert.Contains("[show] Canvas/ExitGame(Clone)", shows[3]);
        Assert.Contains("[vibrate]", output);
        string saved = File.ReadAllText(Path.Combine(data, "PlayerData", "PlayerData"));
        // Vibration was toggled twice and is back on, while music and sound stay off.
        Assert.Contains("\"isMusicOn\":false,\"isSoundsOn\":false,\"isVibrationOn\":true", saved);
    }

    [Fact]
    public void BackKeyOnMainOffersExitThatCancelsOrQuits()
    {
        string data = ExampleRun.NewDataFolder();
        ExampleRun.SeedPlayer(data, "device-1", "Ann");
        string output = ExampleRun.Run("wait 8\nkey Escape\nwait 1\nshow\nclick ExitGame.CancelExit\nwait 1\nshow\nkey Escape\nclick ExitGame.ProceedToExit\n", "--data", data);
        // The same split as above: shows[1] comes after the first Escape, and shows[2] comes after
        // Cancel.
        string[] shows = output.Split("[show] scene Main");
        Assert.Contains("[show] Canvas/ExitGame(Clone)", shows[1]);
        Assert.DoesNotContain("ExitGame(Clone)", shows[2]);
        // ProceedToExit quits at once, so nothing is logged after it.
        Assert.EndsWith("> click ExitGame.ProceedToExit\n[app] quit\n", output);
    }

    [Fact]
    public void QuestionFilesDecryptWithTheirIvAndKey()
    {
        // These 16 UTF-8 bytes make an AES-128 key, and the same text is passed to OpenSSLDecrypt.
        byte[] key = Encoding.UTF8.GetBytes("abcdefghij202614");
        using var aes = Aes.Create();
        aes.Key = key;
        aes.GenerateIV();
        byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes("{\"category_id\":1}"), aes.IV);
        // The layout expected here is the 16-byte IV followed by the CBC ciphertext.
        byte[] file = new byte[16 + cipher.Length];
        aes.IV.CopyTo(file, 0);
        cipher.CopyTo(file, 16);
        Assert.Equal("{\"category_id\":1}", ClueManager.OpenSSLDecrypt(file, "abcdefghij202614"));
        // A key that differs in its last character must throw a CryptographicException or a
        // subclass of it.
        Assert.ThrowsAny<CryptographicException>(() => ClueManager.OpenSSLDecrypt(file, "abcdefghij202615"));
    }
}
