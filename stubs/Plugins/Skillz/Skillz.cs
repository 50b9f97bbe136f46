// Stand-in for the Skillz SDK: launches a match on the next frame, reads the match rules from the
// JSON file named by GAME_MATCH_RULES, and prints the score calls. No payment, no prizes.
using System;
using System.Collections;
using System.IO;
using System.Text.Json;
using UnityEngine;

public interface SkillzMatchDelegate
{
    void OnMatchWillBegin(SkillzSDK.Match matchInfo);
    void OnSkillzWillExit();
}

namespace SkillzSDK
{
    public class Match
    {
        public int ID;
        public string Name;
    }
}

namespace SkillzSDK.Settings
{
    // Present so that the SDK's settings namespace exists.
    internal static class SkillzSettings
    {
    }
}

public static class SkillzCrossPlatform
{
    static SkillzMatchDelegate matchDelegate;
    static bool inProgress;
    static int matchCount;
    static System.Random random = new System.Random(0);

    public static void LaunchSkillz(SkillzMatchDelegate controller)
    {
        matchDelegate = controller;
        Print("launch");
        SkillzRunner.NextFrame(() =>
        {
            matchCount++;
            SkillzSDK.Match match = new SkillzSDK.Match { ID = matchCount, Name = "Match " + matchCount };
            random = new System.Random(match.ID);
            inProgress = true;
            Print("match begins " + match.ID);
            controller.OnMatchWillBegin(match);
        });
    }

    // The rules file's top-level values: strings as strings, numbers as long or double.
    public static Hashtable GetMatchRules()
    {
        Hashtable rules = new Hashtable();
        string path = Environment.GetEnvironmentVariable("GAME_MATCH_RULES");
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            return rules;
        }
        using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
        {
            foreach (JsonProperty property in document.RootElement.EnumerateObject())
            {
                JsonElement value = property.Value;
                long whole;
                switch (value.ValueKind)
                {
                    case JsonValueKind.String: rules[property.Name] = value.GetString(); break;
                    case JsonValueKind.Number: rules[property.Name] = value.TryGetInt64(out whole) ? (object)whole : value.GetDouble(); break;
                    case JsonValueKind.True: rules[property.Name] = true; break;
                    case JsonValueKind.False: rules[property.Name] = false; break;
                    case JsonValueKind.Null: break;
                    default: rules[property.Name] = value.GetRawText(); break;
                }
            }
        }
        return rules;
    }

    public static bool IsMatchInProgress()
    {
        return inProgress;
    }

    public static void UpdatePlayersCurrentScore(int score)
    {
        Print("score " + score);
    }

    public static void ReportFinalScore(int score)
    {
        Print("final score " + score);
        EndMatch();
    }

    public static void AbortMatch()
    {
        Print("abort");
        EndMatch();
    }

    // The player leaves the Skillz screens on the next frame.
    static void EndMatch()
    {
        inProgress = false;
        SkillzMatchDelegate controller = matchDelegate;
        SkillzRunner.NextFrame(() =>
        {
            if (controller != null)
            {
                controller.OnSkillzWillExit();
            }
        });
    }

    static void Print(string text)
    {
        if (Host.Print != null)
        {
            Host.Print("skillz", text);
        }
    }

    public static class Random
    {
        // min inclusive, max exclusive, from the match's seeded generator.
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    // Hidden object kept across scene loads that runs actions one frame later.
    class SkillzRunner : MonoBehaviour
    {
        static SkillzRunner runner;

        internal static void NextFrame(Action action)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[Skillz]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<SkillzRunner>();
            }
            runner.StartCoroutine(Later(action));
        }

        static IEnumerator Later(Action action)
        {
            yield return null;
            action();
        }
    }
}
