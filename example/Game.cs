/*
 * Runs the game from the console. Start builds the scene. Main's loop then handles at most one
 * typed line per frame, advances the engine by the real time since the last frame, and prints the
 * screen text whenever it differs from the last print. A background task reads console lines into
 * a concurrent queue, so the frame loop never waits for input. Command turns each line into a
 * button handler or a key press, and Screen renders the visible state as text. Command and Screen
 * find their objects by the names Build gives them, so Start has to run first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Does Unity's part of starting the game: builds the scene, runs the frames in real time, turns typed lines into the
// player's input and prints what the screen shows. Debug.Log writes the player's log to standard error.
public static class Game
{
    public static void Main()
    {
        Start();
        var lines = new ConcurrentQueue<string>();
        Task reader = Task.Run(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
        });
        Stopwatch clock = Stopwatch.StartNew();
        string shown = null;
        while (!Engine.quit)
        {
            // Only one line is handled per frame, so each command's effects are stepped and
            // printed before the next command is applied.
            if (lines.TryDequeue(out string line))
            {
                Command(line);
            }
            else if (reader.IsCompleted)
            {
                // Quitting waits until the reader has ended and the queue is empty, so every line
                // already typed is handled first. The loop then keeps stepping until Engine.quit
                // is true.
                Application.Quit();
            }
            // The step is the wall time since the previous frame, with the sleep and command
            // handling included, so it is about 0.015 s or more rather than a fixed value.
            float seconds = (float)clock.Elapsed.TotalSeconds;
            clock.Restart();
            Engine.Step(seconds);
            string screen = Screen();
            // Printing only on change keeps identical frames out of the output. Each print begins
            // with the "----" line that Screen adds.
            if (screen != shown)
            {
                Console.WriteLine(shown = screen);
            }
            Thread.Sleep(15);
        }
    }

    public static void Start([CallerFilePath] string here = "")
    {
        // The compiler fills CallerFilePath with this file's path, so Assets is found at
        // ../src/Assets next to the example folder, whatever the working directory is.
        Application.dataPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "../src/Assets"));
        Engine.quit = false;
        SceneManager.build = Build;
        SceneManager.LoadScene(0);
    }

    // The scene, with the names the scripts look up. The column's floor is Anchor; nine rows of intents (48.3 high)
    // fit under END, the tenth overflows into it.
    static void Build()
    {
        GameObject camera = Make("Main Camera", null, 0, 0, typeof(RasaTest), typeof(RunRasa), typeof(Explosion));
        GameObject quad = Make("Quad", null, 0, 0, typeof(Renderer), typeof(AudioSource), typeof(AnimateBackground));
        Transform canvas = Make("Canvas", null, 0, 0, typeof(AudioSource), typeof(Intro), typeof(PlayBackGround)).transform;
        Transform main = Make("MainPanel", canvas, 0, 0).transform;
        Transform safe = Make("SAFE", main, 0, -100, typeof(Image)).transform;
        // Alpha is 100 of 255. With r 46, g 64 and b 128, Screen reports the box as blue.
        safe.GetComponent<Image>().color = new Color32(46, 64, 128, 100);
        Label("SafeText", safe, "");
        Make("INTENTS", main, 0, 215);
        Make("Anchor", canvas, 0, -5, typeof(BoxCollider2D), typeof(CollisionScript), typeof(AudioSource)).GetComponent<BoxCollider2D>().size = new Vector2(700, 10);
        Make("END", canvas, 0, 475, typeof(Image), typeof(BoxCollider2D), typeof(GameOver)).GetComponent<BoxCollider2D>().size = new Vector2(700, 10);
        Make("UserInput", canvas, 0, -200, typeof(InputField), typeof(AudioSource));
        Label("Score", canvas, "0");
        // Alpha 0 keeps Misc out of Screen, which lists only texts whose alpha is above zero.
        Label("Misc", canvas, "Correct!").GetComponent<Text>().color = new Color(1, 1, 0, 0);
        GameObject display = Label("DisplayScore", canvas, "");
        display.SetActive(false);
        Transform page = Make("StartingPage", canvas, 0, 0).transform;
        Make("Start", page, 0, 0, typeof(Button)).GetComponent<Button>().interactable = false;
        Label("ReadyCheck", page, "Loading the bot...");
        GameObject info = Make("Info", canvas, 0, 0);
        Label("About", info.transform, "Type a sentence that the bot recognises as the highlighted intent.");
        Label("Close", info.transform, "/close");
        info.SetActive(false);
        GameObject exit = Make("ExitPanel", canvas, 0, 0);
        Label("FinalScore", exit.transform, "0");
        Label("Restart", exit.transform, "/restart");
        Label("Exit", exit.transform, "/exit");
        exit.SetActive(false);
        // This is the template for intent rows, with no parent and set aside at x 2000. Column
        // shows a row in brackets when its first child, like Marker here, is active.
        GameObject template = Label("TestText", null, "");
        template.transform.localPosition = new Vector3(2000, 0, 0);
        Make("Marker", template.transform, 0, 0, typeof(Image)).SetActive(false);
        Explosion explosion = camera.GetComponent<Explosion>();
        explosion.Quad = quad;
        explosion.DisplayScore = display;
        explosion.Mat = new Material();
        GameObject background = Make("Background", null, 5000, 0, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(BackgroundScrolling), typeof(RepeatingBackground));
        background.GetComponent<Rigidbody2D>().gravityScale = 0;
        background.GetComponent<BoxCollider2D>().size = new Vector2(10, 2);
        Make("Layout", null, -2000, 0, typeof(CustomLayout)).GetComponent<RectTransform>().sizeDelta = new Vector2(100, 50);
        Make("Greeting", null, -3000, 0, typeof(NewBehaviourScript));
        Make("Falling", null, -4000, 0, typeof(Rigidbody2D), typeof(Test));
    }

    static GameObject Make(string name, Transform parent, float x, float y, params Type[] components)
    {
        // Every object gets a RectTransform, so GetComponent<RectTransform> finds one on any of
        // them, as the Layout's sizeDelta needs.
        var obj = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
        obj.transform.SetParent(parent);
        // SetParent keeps the world position, so the local position is set afterwards to make x
        // and y relative to the parent.
        obj.transform.localPosition = new Vector3(x, y, 0);
        return obj;
    }

    static GameObject Label(string name, Transform parent, string text)
    {
        GameObject label = Make(name, parent, 0, 0, typeof(Text));
        label.GetComponent<Text>().text = text;
        return label;
    }

    // A typed line: a button or a key, else the player's sentence followed by Return.
    public static void Command(string line)
    {
        // Find sees only active objects, so once the start page is gone, start is null. A /start
        // line then falls to default, which only presses Return because the line begins with a
        // slash.
        Button start = GameObject.Find("Start")?.GetComponent<Button>();
        GameOver buttons = GameObject.Find("END").GetComponent<GameOver>();
        // The game counts as ended only while ExitPanel is active. Otherwise /restart and /exit
        // also fall to default.
        bool ended = GameObject.Find("ExitPanel") != null;
        switch (line)
        {
            case "/start" when start != null && start.interactable:
                GameObject.Find("Canvas").GetComponent<Intro>().StartingPage();
                break;
            case "/music":
                GameObject.Find("Canvas").GetComponent<PlayBackGround>().Source();
                break;
            case "/about":
                buttons.About();
                break;
            case "/close" when GameObject.Find("Info") != null:
                buttons.AboutClose();
                break;
            case "/restart" when ended:
                buttons.Restart();
                break;
            case "/exit" when ended:
                buttons.Exit();
                break;
            case "/down":
                Input.Press(KeyCode.DownArrow);
                break;
            case "/9":
                Input.Press(KeyCode.Keypad9);
                break;
            default:
                InputField field = GameObject.Find("UserInput").GetComponent<InputField>();
                // Lines starting with a slash, and lines typed while the field is not
                // interactable, leave the text as it is, but every default case still presses
                // Return.
                if (!line.StartsWith("/") && field.interactable)
                {
                    field.text = line;
                }
                Input.Press(KeyCode.Return);
                break;
        }
    }

    // What the screen shows: the visible texts, the column of intents (bottom first, the target in brackets),
    // the Start button, the SAFE box's colour and the music.
    public static string Screen()
    {
        var lines = new List<string> { "----" };
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != "" && t.color.a > 0 && !t.name.EndsWith("(Clone)")))
        {
            // Newlines become spaces, and each pair of spaces becomes one space in a single pass,
            // so three spaces end up as two.
            lines.Add(text.name + ": " + text.text.Replace("\n", " ").Replace("  ", " "));
        }
        // Each row prints its text, in brackets when its first child is active, for example "A |
        // [B] | C".
        lines.Add("INTENTS: " + string.Join(" | ", Column().Select(t => t.GetChild(0).gameObject.activeSelf ? "[" + t.GetComponent<Text>().text + "]" : t.GetComponent<Text>().text)));
        Button start = GameObject.Find("Start")?.GetComponent<Button>();
        if (start != null)
        {
            lines.Add("Start button: " + (start.interactable ? "/start" : "disabled"));
        }
        Color safe = GameObject.Find("SAFE").GetComponent<Image>().color;
        // Red needs r strictly above both g and b. Otherwise green needs g above b, and ties fall
        // to blue, so (0.5, 0.5, 0.2) reads green and (0.5, 0.5, 0.5) reads blue.
        lines.Add("SAFE: " + (safe.r > safe.b && safe.r > safe.g ? "red" : safe.g > safe.b ? "green" : "blue"));
        lines.Add("Music: " + (GameObject.Find("Canvas").GetComponent<AudioSource>().mute ? "off" : "on"));
        return string.Join("\n", lines);
    }

    // the intents in the column, bottom first
    public static IEnumerable<Transform> Column()
    {
        Transform intents = GameObject.Find("INTENTS").transform;
        // childCount is read when Column is called, but the rows are fetched by index only as the
        // result is enumerated.
        return Enumerable.Range(0, intents.childCount).Select(intents.GetChild);
    }
}
