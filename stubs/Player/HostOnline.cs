// Stand-in for the engine's player, online part: `board kills|headshots <n>` sends counts through
// PlayFabManager.UpdateCurrentGameLeaderboard, as a finished round's report would.
public partial class Host
{
    partial void OnlineCommand(string verb, string[] args, ref bool known);

    partial void OnlineCommand(string verb, string[] args, ref bool known)
    {
        if (verb != "board") return;
        known = true;
        PlayFabManager.instance.UpdateCurrentGameLeaderboard(int.Parse(args[1]), args[0] == "headshots");
    }
}
