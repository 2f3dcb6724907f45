// Stand-in for the game's backup server (cloud save of the player's data): written from the game's calls; it keeps what it is sent.
using System.Collections.Generic;

public static class BackupServer
{
    public static readonly Dictionary<string, string> Stored = new Dictionary<string, string>();
    public static void Backup(string key, string value) { Stored[key] = value; }
}
