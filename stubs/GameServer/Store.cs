// Stand-in for the game's backend: the six player, challenge and friend endpoints over one JSON file
// {players:{id:playerdata}, challenges:[...], friends:{id:[{playerId,name}]}}, rewritten after each change.
using System;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    class Store
    {
        // Plain escaping (\" rather than \u0022), as the game's own JSON writer produces.
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly string file;
        readonly JsonObject data;

        public Store(string file)
        {
            this.file = file;
            data = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
            data["players"] ??= new JsonObject();
            data["challenges"] ??= new JsonArray();
            data["friends"] ??= new JsonObject();
        }

        JsonObject Players => data["players"].AsObject();
        JsonArray Challenges => data["challenges"].AsArray();
        JsonObject Friends => data["friends"].AsObject();

        // The endpoint's answer (JSON text), or null for an unknown endpoint (named after the game's prefix).
        public string Answer(string endpoint, string body)
        {
            lock (data)
            {
                JsonNode b = string.IsNullOrEmpty(body) ? null : JsonNode.Parse(body);
                switch (endpoint.Substring(endpoint.IndexOf('_') + 1))
                {
                    case "GetPlayerData":
                    {
                        var player = Players[S(b["playerData"], "playerid")];
                        if (player == null)
                            return "{\"result\":\"404\"}";
                        var text = new JsonObject { ["playerdata"] = player.DeepClone() }.ToJsonString(Json);
                        return new JsonObject { ["playerData"] = text }.ToJsonString(Json);
                    }
                    case "SetPlayerData":
                        Players[S(b["playerData"], "playerid")] = b["playerData"]["playerdata"].DeepClone();
                        return Save("{}");
                    case "GetChallenges":
                    {
                        string id = S(b, "playerid"), type = S(b, "ofType");
                        var list = Challenges.Where(c => (S(c, "p1Id") == id || S(c, "p2Id") == id)
                            && (type == "all" || (int)c["isArchived"] == (type == "archived" ? 1 : 0)));
                        return new JsonObject { ["result"] = "OK", ["challenges"] = new JsonArray(list.Select(c => c.DeepClone()).ToArray()) }.ToJsonString(Json);
                    }
                    case "SetChallenge":
                        return SetChallenge(b);
                    case "SetFriend":
                    {
                        var list = (Friends[S(b, "p1Id")] ??= new JsonArray()).AsArray();
                        var known = list.FirstOrDefault(f => S(f, "playerId") == S(b, "p2Id"));
                        if (S(b, "op") == "delete" && known != null)
                            list.Remove(known);
                        else if (S(b, "op") == "add" && known == null && list.Count < 15)
                            list.Add(new JsonObject { ["playerId"] = S(b, "p2Id"), ["name"] = S(b, "p2Name") });
                        return Save("{\"result\":\"OK\"}");
                    }
                    case "GetFriends":
                        return new JsonObject { ["friends"] = Friends[S(b, "playerid")]?.DeepClone() ?? new JsonArray() }.ToJsonString(Json);
                }
                return null;
            }
        }

        string SetChallenge(JsonNode b)
        {
            string p1 = S(b, "p1Id"), p2 = S(b, "p2Id"), status = S(b, "status"), now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            int score = int.Parse(S(b, "score") is var s && s != "" ? s : "0");
            if (status == "AlphaBravo")
            {
                foreach (var c in Challenges.Where(c => (int)c["isArchived"] == 0
                    && ((S(c, "p1Id") == p1 && S(c, "p2Id") == p2) || (S(c, "p1Id") == p2 && S(c, "p2Id") == p1))).ToList())
                    Challenges.Remove(c);
                return Save("{\"result\":\"OK\"}");
            }
            int epoch = int.Parse(S(b, "epochId"));
            bool isP1 = S(b, "iam") == "p1";
            if (isP1 && epoch == 0)
            {
                epoch = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                while (Challenges.Any(c => (int)c["epochId"] == epoch))
                    epoch++;
                Challenges.Add(new JsonObject
                {
                    ["p1Id"] = p1, ["p2Id"] = p2, ["createdOn"] = now, ["p1Score"] = score, ["p2Score"] = 0,
                    ["p1Status"] = status, ["p2Status"] = "", ["p1Name"] = S(b, "p1Name"), ["p2Name"] = S(b, "p2Name"),
                    ["questionIds"] = S(b, "questionIds"), ["epochId"] = epoch, ["isArchived"] = 0, ["lastUpdatedOn"] = now,
                });
            }
            else
            {
                var c = Challenges.FirstOrDefault(x => (int)x["epochId"] == epoch);
                if (c == null)
                    return "{\"result\":\"404\"}";
                if (isP1 && status == "" && S(b, "p1Name") == "")
                {
                    c["isArchived"] = 1; // ArchiveChallenge
                }
                else if (isP1)
                {
                    // A rematch against the same friend: new score and questions, the reply starts over.
                    c["p1Score"] = score;
                    c["p1Status"] = status;
                    c["questionIds"] = S(b, "questionIds");
                    c["p2Status"] = "";
                    c["p2Score"] = 0;
                    c["createdOn"] = now;
                    c["lastUpdatedOn"] = now;
                }
                else
                {
                    c["p2Score"] = score;
                    c["p2Status"] = status;
                    c["lastUpdatedOn"] = now;
                }
            }
            return Save(new JsonObject { ["result"] = "OK", ["epochId"] = epoch }.ToJsonString(Json));
        }

        static string S(JsonNode n, string key) => n?[key]?.ToString() ?? "";

        string Save(string answer)
        {
            File.WriteAllText(file, data.ToJsonString(Json));
            return answer;
        }
    }
}
