/*
 * Checks what the example's scene does with no bot answering: the start page, the info panel, the
 * music toggle, the keypad burst and the scenery's motion and log lines. Each test drives the
 * scene only through Game.Command and Run, after Play has started it and run its first 0.05
 * seconds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// What the game does without the bot, through the example's scene.
public class SceneTests : Play
{
    [Fact]
    public void StartPageShowsWithStartDisabled()
    {
        Assert.NotNull(GameObject.Find("StartingPage"));
        Assert.False(GameObject.Find("Start").GetComponent<Button>().interactable);
        // The bot never loads here, so /start has no effect while Start is not interactable.
        Game.Command("/start");
        Run(0.1f);
        Assert.NotNull(GameObject.Find("StartingPage"));
    }

    [Fact]
    public void AboutAndCloseToggleInfo()
    {
        Game.Command("/about");
        Assert.NotNull(GameObject.Find("Info"));
        Game.Command("/about");
        Assert.Null(GameObject.Find("Info"));
        Game.Command("/about");
        Game.Command("/close");
        Assert.Null(GameObject.Find("Info"));
    }

    [Fact]
    public void MusicMutesAndUnmutesAndEndPulses()
    {
        AudioSource music = GameObject.Find("Canvas").GetComponent<AudioSource>();
        Assert.False(music.mute);
        Game.Command("/music");
        Assert.True(music.mute);
        Game.Command("/music");
        Assert.False(music.mute);
        float alpha = GameObject.Find("END").GetComponent<Image>().color.a;
        Run(0.5f);
        // END's alpha pulses, so it changes over half a second of game time.
        Assert.NotEqual(alpha, GameObject.Find("END").GetComponent<Image>().color.a);
    }

    [Fact]
    public void Keypad9ExplodesWithPlusTenForTwoSeconds()
    {
        // Keypad 9 bursts into 125 PopParticles and shows +10; after 2.1 seconds in all, both are
        // gone.
        Game.Command("/9");
        Run(1);
        Assert.Equal("+10", TextOf("DisplayScore"));
        Assert.Equal(125, Object.FindObjectsOfType<GameObject>().Count(g => g.name == "PopParticles"));
        Assert.True(GameObject.Find("Quad").GetComponent<AudioSource>().isPlaying);
        Run(1.1f);
        Assert.Null(GameObject.Find("DisplayScore"));
        Assert.Null(GameObject.Find("PopParticles"));
    }

    [Fact]
    public void SceneryMovesAndLogs()
    {
        GameObject.Find("Falling").GetComponent<Rigidbody2D>().mass = 2;
        float background = GameObject.Find("Background").transform.position.y;
        Run(4);
        Assert.True(GameObject.Find("Background").transform.position.y > background, "wrapped up");
        // With Play's first 0.05 seconds and about 80 frames of Run, the body has fallen for about
        // 4.05 seconds; the bounds are twice gravity for 4.5 and for 4 seconds, from -198.65 to
        // -156.96.
        Assert.InRange(GameObject.Find("Falling").transform.position.y, -9.81f * 2 * 4.5f * 4.5f / 2, -9.81f * 2 * 4 * 4 / 2);
        // The thickness follows Mathf.PingPong of game time over a 0.5 range, so it must match the
        // value for the current Time.time.
        Assert.Equal(Mathf.PingPong(Time.time, 0.5f), GameObject.Find("Quad").GetComponent<Renderer>().material.GetFloat("_WireframeThickness"));
        string log = this.log.ToString();
        Assert.Contains("Inside", log);
        Assert.Contains("TESTING UNITY", log);
        Assert.Contains("World Corner 3 : (-1950.00, -25.00, 0.00)", log);
    }
}
