using System.Collections;

/// <summary>
/// One friend from the server's friend list.
/// </summary>
public class Friend
{
    public string playerId;
    public string name;

    public Friend(Hashtable table)
    {
        playerId = table["playerId"] as string;
        name = table["name"] as string;
    }
}
