// Starts the game as a phone would: the game server stand-in in-process at GameConfig's address, then the
// scene; then carries out typed lines until `quit` or the end of the input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        string players = Path.Combine(Application.persistentDataPath, "server", "players.json");
        using (GameServer server = new GameServer(Path.Combine(AppContext.BaseDirectory, "server-data"), players))
        {
            server.Start(GameConfig.server_url);
            Scene scene = Scene.Load();
            Console.Write(scene.Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string output = scene.Run(line.Trim());
                if (output == null)
                {
                    break;
                }
                Console.Write(output);
            }
        }
    }
}
