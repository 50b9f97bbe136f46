// Play for prizes through Skillz, the question round, lifelines, walk away; each run
// drives the example on its own content (question g has its right answer at option (g-1) % 4).
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each Play run gets a fresh folder with its own content, rules file and seeded player, so runs
/// share nothing.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// Five questions; the tests expect five rungs, the top one 1,000.
    /// </summary>
    const string Rules = "{\"millionaire_questions\":\"5\",\"millionaire_answer_length\":\"10\"}";
    const string Start = "click StartGameMenu.OnStartButtonClick\nwait 8\n";

    /// <summary>
    /// culture goes to LC_ALL, so a run can use another locale.
    /// </summary>
    static string Play(string commands, string rules = Rules, string culture = "C.UTF-8")
    {
        string data = ExampleRun.NewDataFolder(), cdn = Path.Combine(data, "cdn"), rulesFile = Path.Combine(data, "rules.json");
        Directory.CreateDirectory(cdn);
        File.WriteAllText(Path.Combine(cdn, "public.json"), "{\"playWirhFriends_Android\":true,\"supportedVersions_Android\":\"1.0\"}");
        // Ids g01 (101 to 1501); the right answer sits at (g-1) % 4, so questions 1 and 5 have it
        // at A, 2 at B, 3 at C, 4 at D.
        var questions = Enumerable.Range(1, 15).Select(g => "{\"category_id\":1,\"name\":\"General\",\"round\":\"main\",\"question_id\":" + g
            + "01,\"clue\":\"Question number " + g + " here?\",\"lead_in\":\"\",\"subject\":[\"General\"],\"order\":1,\"grade\":" + g
            + ",\"keywords\":[\"k\"],\"answers\":[" + string.Join(",", Enumerable.Range(0, 4).Select(i => i == (g - 1) % 4
            ? "{\"text\":\"Right" + g + "\",\"correct\":true}" : "{\"text\":\"Wrong" + g + "\",\"correct\":false}")) + "]}");
        File.WriteAllText(Path.Combine(cdn, "questions.json"), "{\"questions\":[" + string.Join(",", questions) + "]}");
        File.WriteAllText(rulesFile, rules);
        ExampleRun.SeedPlayer(data, "dev-p", "Ann");
        // Waits ten seconds, starts a money match from the main screen, runs the commands and
        // quits.
        return ExampleRun.Run("wait 10\nclick MainScreenUIController.LoadGameWithMoney\nwait 1\n" + commands + "quit\n",
            "--data", data, "--device", "dev-p", "--content", cdn, "--rules", rulesFile, "LC_ALL=" + culture);
    }

    /// <summary>
    /// Picks option i (0 is A) and confirms; here Answer(g-1) is right on question g for g from 1
    /// to 4.
    /// </summary>
    static string Answer(int i) => "click OptionManager.OnOptionClicked " + i + " optionsList[" + i + "]\nclick ConfirmAnswer.OnConfirmClick\n";


    /// <summary>
    /// Every countdown value printed, in output order.
    /// </summary>
    static int[] Countdowns(string output) =>
        Regex.Matches(output, "countDownTimer: (\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();

    [Fact]
    public void PlayForPrizes_RulesQuestionsFromCdnScoreReportedBackOnMain()
    {
        // Question 1 is answered right with A; question 2 is left until its time runs out.
        string output = Play("click StartGameMenu.OnStartButtonClick\nwait 3\nshow\nwait 5\nshow\n" + Answer(0) + "wait 10\nshow\nwait 16\nshow\nwait 5\n");
        Assert.Contains("[skillz] match begins 1", output);
        Assert.Contains("/content/prod/G1/Q101.enc", output);
        Assert.Contains("question:  Question number 1 here?", output);
        Assert.Contains("Rung5/value: 1,000", output);
        Assert.DoesNotContain("Rung6", output);
        Assert.Equal(9, Countdowns(output)[0]);
        Assert.Contains("[skillz] score 100", output);
        Assert.Contains("question:  Question number 2 here?", output);
        // The time runs out on question 2: 10 % of 100 is taken.
        Assert.Equal(-10, ExampleRun.Shown(output, "penalityScoreText"));
        int total = ExampleRun.Shown(output, "GameOverScreen(Clone)/scoreText");
        // 100 points plus the shown bonus less 10, e.g. a bonus of 80 gives 170.
        Assert.Equal(100 + ExampleRun.Shown(output, "bonusScoreText") - 10, total);
        Assert.Matches("\\[skillz\\] final score " + total + "\n\\[scene\\] Main", output);
    }

    [Fact]
    public void BackKeyOnStartMenu_AbortsOnlyTheMatch_NextMatchPlays()
    {
        // Escape on the start menu aborts the match, so the later cancel finds nothing; a new
        // match starts, and B is wrong on question 1.
        string output = Play("key Escape\nclick ExitGame.CancelExit\nwait 1\nclick MainScreenUIController.LoadGameWithMoney\nwait 1\n"
            + Start + Answer(1) + "wait 8\nshow\nclick GameOver.OnSubmitButtonClick\nwait 1\n");
        Assert.Contains("[skillz] abort", output);
        Assert.Contains("[tap] ExitGame.CancelExit: nothing on screen", output);
        Assert.Contains("[skillz] match begins 2", output);
        // A wrong first answer: nothing to lose, no penalty.
        Assert.Equal(0, ExampleRun.Shown(output, "penalityScoreText"));
        Assert.Contains("[skillz] final score 0", output);
        // Where the decimal separator is a comma, the match fee is still read with its point.
        output = Play("click StartGameMenu.OnStartButtonClick\nwait 1\n", "{\"match_fee\":\"$2.5\"}", "de_DE.UTF-8");
        Assert.Contains("\"MatchFee\":2.5,", output);
    }

    [Fact]
    public void QuestionRound_RetryClimbWithBonusWrongAnswerPenalty()
    {
        // Question 1: C wrong, retried, then A right; question 2: B right; question 3: A wrong,
        // its right answer being C.
        string output = Play(Start + "click OptionManager.OnOptionClicked 2 optionsList[2]\nclick ConfirmAnswer.RetryAnswer\n"
            + "click OptionManager.OnOptionClicked 0 optionsList[0]\nclick ConfirmAnswer.OnConfirmClick\nwait 1\nshow\nwait 9\n"
            + Answer(1) + "wait 1\nshow\nwait 9\nshow\n" + Answer(0) + "wait 8\nshow\n");
        // After a retry the second pick counts at once, with no confirm panel.
        Assert.Contains("[tap] ConfirmAnswer.OnConfirmClick: nothing on screen", output);
        Assert.Contains("[skillz] score 100\n", output);
        Assert.Contains("[skillz] score 200\n", output);
        Assert.Contains("UIController/scoreText: 300", output);
        int[] left = Countdowns(output);
        Assert.Equal(200, ExampleRun.Shown(output, "pointScoreText"));
        // Bonus is 10 per second left on each right answer: 8 and 7 left give 150, so the total is
        // 200 + 150 - 20 = 330.
        Assert.Equal(10 * (left[0] + left[1]), ExampleRun.Shown(output, "bonusScoreText"));
        // 10% of the 200 points held when the wrong answer came.
        Assert.Equal(-20, ExampleRun.Shown(output, "penalityScoreText"));
        Assert.Equal(200 + 10 * (left[0] + left[1]) - 20, ExampleRun.Shown(output, "GameOverScreen(Clone)/scoreText"));
    }

    [Fact]
    public void LastCorrectAnswer_TopPrizeScreenThenResults()
    {
        // A, B, C, D and A are right on questions 1 to 5; the rules give the fifth question the
        // value 1000000.
        string output = Play(Start + Answer(0) + "wait 10\n" + Answer(1) + "wait 10\n" + Answer(2) + "wait 10\n" + Answer(3)
            + "wait 11\nshow\n" + Answer(0) + "wait 3\nshow\nwait 8\nshow\n",
            "{\"millionaire_questions\":\"5\",\"millionaire_answer_length\":\"10\",\"millionaire_question _value\":\"100,200,300,500,1000000\"}");
        Assert.Contains("UIController/scoreText: 1 MILLION", output);
        Assert.Contains("[skillz] score 1000000", output);
        Assert.Contains("MillionaireScreen(Clone)/displayText: 1 MILLION", output);
        Assert.Equal(1000000, ExampleRun.Shown(output, "pointScoreText"));
        Assert.Equal(0, ExampleRun.Shown(output, "penalityScoreText"));
        Assert.Contains("\"AnsweredQuestions\":5,", output);
    }

    [Fact]
    public void Lifelines_EachOnceAndRecordedWithTheirQuestion()
    {
        // 50:50 on question 1, poll on 2, double dip on 3 (A wrong, then C right); on 4 all three
        // are tapped again and refused, and A is wrong.
        string output = Play(Start + "click LifeLinesHandler.On5050ButtonClick\nwait 1\nshow\n" + Answer(0) + "wait 10\n"
            + "click LifeLinesHandler.OnAudiencePollButtonClick\nwait 2\nshow\n" + Answer(1) + "wait 10\n"
            + "click LifeLinesHandler.OnRetryAnswerClick\nclick OptionManager.OnOptionClicked 0 optionsList[0]\nwait 3\nshow\n"
            + "click OptionManager.OnOptionClicked 2 optionsList[2]\nwait 10\nclick LifeLinesHandler.On5050ButtonClick\n"
            + "click LifeLinesHandler.OnAudiencePollButtonClick\nclick LifeLinesHandler.OnRetryAnswerClick\n" + Answer(0) + "wait 5\n");
        // shows[0] is output before the first show, so shows[n] is what the nth show printed.
        string[] shows = output.Split("> show");
        // 50:50 leaves the right answer and one wrong one.
        Assert.Equal(2, Regex.Matches(shows[1], "/Option./Text").Count);
        Assert.Contains("Text:  Right1", shows[1]);
        // One percentage per option, together 100.
        int[] poll = Regex.Matches(shows[2], "PollText: (\\d+)%").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        Assert.Equal(4, poll.Length);
        Assert.Equal(100, poll.Sum());
        // Double dip: the wrong first answer is removed and the round goes on.
        Assert.Equal(3, Regex.Matches(shows[3], "/Option./Text").Count);
        Assert.DoesNotContain("OptionA/Text", shows[3]);
        Assert.Contains("[skillz] score 300", output);
        Assert.Contains("[tap] LifeLinesHandler.On5050ButtonClick: button5050 is not on screen or not interactable", output);
        Assert.Contains("[tap] LifeLinesHandler.OnAudiencePollButtonClick: audiencePoll is not on screen or not interactable", output);
        Assert.Contains("[tap] LifeLinesHandler.OnRetryAnswerClick: retryAnswer is not on screen or not interactable", output);
        // Each lifeline is recorded with the number of the question it was used on.
        Assert.Contains("\"Fifty_Fifty\":1,\"Audience\":2,\"DoubleDip\":3,\"IsLifelineUsed\":\"True\"", output);
    }

    [Fact]
    public void WalkAway_PausesResumesThenLeavesWithScoreAndNoPenalty()
    {
        // The exit on question 1 is resumed; the one on question 2, after a right answer, is left
        // open; after another right answer the player leaves.
        string output = Play(Start + "click UIController.OnExitButtonClick\nwait 2\nshow\nclick ConfirmExit.Resume\nwait 1\nshow\n"
            + Answer(0) + "wait 10\nclick UIController.OnExitButtonClick\nwait 1\nshow\nwait 5\nshow\n" + Answer(1)
            + "wait 10\nclick UIController.OnExitButtonClick\nclick ConfirmExit.ExitGame\nwait 6\nshow\nwait 4\n");
        string[] shows = output.Split("> show");
        Assert.Contains("ConfirmExit(Clone)/moneyText: 0", shows[1]);
        Assert.DoesNotContain("ConfirmExit(Clone)", shows[2]);
        Assert.Contains("ConfirmExit(Clone)/moneyText: 100", shows[3]);
        // Five seconds close the panel; the question timer stood still while it was open.
        Assert.DoesNotContain("ConfirmExit(Clone)", shows[4]);
        // Allows one second of drift between the readings.
        Assert.True(Countdowns(shows[4])[0] >= Countdowns(shows[3])[0] - 1);
        Assert.Equal(0, ExampleRun.Shown(output, "penalityScoreText"));
        int total = ExampleRun.Shown(output, "GameOverScreen(Clone)/scoreText");
        // Two right answers give 200 plus bonus, with no penalty for walking away.
        Assert.Equal(200 + ExampleRun.Shown(output, "bonusScoreText"), total);
        Assert.Contains("\"PenaltyScore\":0,\"QuestionsScore\":200,\"WalkAway\":\"True\"", output);
        Assert.Contains("[skillz] final score " + total, output);
    }
}
