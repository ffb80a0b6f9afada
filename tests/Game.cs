using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the player on a persistent folder of its own and types lines into it, as a user does;
// Do returns what those lines printed.
public sealed class Game
{
    static readonly StringWriter output = new StringWriter();
    readonly Player player;
    public readonly string dir;

    public Game(string dir = null)
    {
        this.dir = dir ?? Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", this.dir);
        Console.SetOut(output);
        player = new Player();
    }

    public string Do(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines) player.Run(line);
        return output.ToString();
    }

    // answers n rounds, each with the keys answer gives for the notes heard; returns what the last printed
    public string Rounds(int n, string heard, Func<List<int>, IEnumerable<int>> answer)
    {
        for (int i = 0; i < n; i++) {
            Do(Press(answer(Heard(heard))));
            heard = Do("wait 6");
        }
        return heard;
    }

    public static string[] Press(IEnumerable<int> keys) => keys.Select(k => "key " + k).ToArray();

    public static int Count(string screen, string text) => screen.Split(text).Length - 1;

    // the on-screen keys that the screen shows
    public static List<int> Keys(string screen)
    {
        return Regex.Matches(screen, @"Key\(Clone\) (\d+):").Select(m => int.Parse(m.Groups[1].Value)).Order().ToList();
    }

    // the piano keys that sounded in what was printed
    public static List<int> Heard(string printed)
    {
        return Regex.Matches(printed, @"audio: play ([A-G]#?)(\d) ")
            .Select(m => Array.IndexOf(Player.notename, m.Groups[1].Value) + (int.Parse(m.Groups[2].Value) + 1) * 12).ToList();
    }
}
