// The example host: it does the Unity player's and the touch screen's part. It creates the
// start object, runs frames, and turns each line of standard input into one host action:
// tap NAME [K], press X, drag X, release, wait SECONDS, show, quit. At the end of input it quits.
using System;
using System.Globalization;
using StandIn;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Player player = new Player("playerprefs.json");
        new GameObject("CNBGameRoot").AddComponent<CNBRoot.CNBGameRoot>();
        player.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            string argument = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (words[0])
                {
                    case "tap":
                        // tap NAME K presses the K-th object of that name as show prints them.
                        int space = argument.LastIndexOf(' ');
                        int k;
                        if (space > 0 && int.TryParse(argument.Substring(space + 1), out k))
                        {
                            player.Tap(argument.Substring(0, space).TrimEnd(), k);
                        }
                        else
                        {
                            player.Tap(argument);
                        }
                        break;
                    case "press":
                        player.Press(float.Parse(argument, CultureInfo.InvariantCulture));
                        break;
                    case "drag":
                        player.Drag(float.Parse(argument, CultureInfo.InvariantCulture));
                        break;
                    case "release":
                        player.Release();
                        break;
                    case "wait":
                        player.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                        break;
                    case "show":
                        Console.Write(player.Screen());
                        break;
                    case "quit":
                        player.Quit();
                        return 0;
                    default:
                        Console.WriteLine("unknown action: " + line);
                        break;
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidOperationException)
            {
                Console.WriteLine(e.Message);
            }
        }
        player.Quit();
        return 0;
    }
}
