using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's scene for a test, steps its frames and reads what it shows; quits it afterwards.
public class Play : IDisposable
{
    /// <summary>
    /// Engine, Time and Input are static, so tests must not run side by side.
    /// </summary>
    protected readonly StringWriter log = new StringWriter();

    public Play()
    {
        // Debug.Log writes to standard error, so this catches it for the tests to search.
        Console.SetError(log);
        Time.timeScale = 1;
        Game.Start();
        // One frame, so the scene's scripts get Start.
        Run(0.05f);
    }

    public void Dispose()
    {
        Application.Quit();
        // The next test would otherwise meet this bot still on its port.
        Until(() => !Bot());
    }

    // Steps game time without waiting.
    protected static void Run(float seconds)
    {
        // Each frame is 0.05 s of game time; a length that is not a whole number of frames is
        // rounded up to one more.
        for (float t = 0; t < seconds; t += 0.05f)
        {
            Engine.Step(0.05f);
        }
    }

    // Steps frames, ten times faster than real time, until the condition holds.
    protected static void Until(Func<bool> condition)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 60, "timed out");
            Engine.Step(0.05f);
            // 5 ms of real time per 0.05 s step lets the bot's process answer in real time.
            Thread.Sleep(5);
        }
    }

    protected static string TextOf(string name) => GameObject.Find(name)?.GetComponent<Text>().text;

    protected static string[] Column() => Game.Column().Select(t => t.GetComponent<Text>().text).ToArray();

    /// <summary>
    /// Null when no text has its first child shown; throws when two have.
    /// </summary>
    protected static string Target() => Game.Column().Where(t => t.GetChild(0).gameObject.activeSelf).Select(t => t.GetComponent<Text>().text).SingleOrDefault();

    protected static void Load() => Until(() => GameObject.Find("Start").GetComponent<Button>().interactable);

    // A sentence of the intent's from the bot's data.
    protected static string Example(string intent) => Regex.Match(File.ReadAllText(Application.dataPath + "/StreamingAssets/GameBot/data/nlu.yml"),
        "intent: " + intent + @"\s+examples: \|\s+- (.+)").Groups[1].Value;

    protected static bool Red() => GameObject.Find("SAFE").GetComponent<Image>().color.r > 0.7f;

    // Types the sentence and waits for the bot's verdict: a new score or a red SAFE box.
    protected static void Say(string line)
    {
        string score = TextOf("Score");
        Game.Command(line);
        // Times out after 60 s when neither happens.
        Until(() => TextOf("Score") != score || Red());
    }

    protected static void Answer(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Say(Example(Target()));
        }
    }

    protected static bool Bot()
    {
        try
        {
            using (new TcpClient("127.0.0.1", 5005))
            {
                return true;
            }
        }
        catch (SocketException)
        {
            return false;
        }
    }
}
