/*
 * Drives whole rounds of the game against the running bot. Each test first calls Load, which steps
 * frames until the Start button becomes interactable, and then sends commands and typed sentences
 * through Game.Command. It then checks the column of intent texts, the highlighted target, the
 * score and the SAFE box. Right answers are example sentences of the target intent, read from the
 * bot's nlu.yml; a wrong answer is an example of another intent in the column. Play builds the
 * scene before each test, and afterwards quits it and waits until nothing listens on port 5005.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A round of the game, through the example's scene with the bot started by RunRasa.
public class BotTests : Play
{
    [Fact]
    public void IntentsLoadAndEnableStart()
    {
        Load();
        Assert.Equal(8, Column().Distinct().Count());
        Assert.All(Column(), intent => Assert.NotEmpty(Example(intent)));
        Assert.Equal("Bot Loaded Successfully \n Press Play", TextOf("ReadyCheck"));
    }

    [Fact]
    public void BotThatAnswersLateLoadsOnSecondAttempt()
    {
        // Run steps about 402 frames of 0.05 seconds without waiting, so 20 seconds of game time
        // pass almost at once and the bot lags behind; the log's Second Attempt line comes before
        // Load can succeed.
        Run(20.1f);
        Until(() => log.ToString().Contains("Second Attempt"));
        Load();
        Assert.Equal(8, Column().Length);
    }

    [Fact]
    public void StartHidesPageAndFocusesInput()
    {
        Load();
        Game.Command("/start");
        Assert.Null(GameObject.Find("StartingPage"));
        InputField field = GameObject.Find("UserInput").GetComponent<InputField>();
        Assert.True(field.interactable && field.isFocused);
    }

    [Fact]
    public void FirstLandingHighlightsTarget()
    {
        Load();
        Transform target = Game.Column().First();
        Assert.Equal(target.GetComponent<Text>().text, Target());
        Assert.Equal(Color.cyan, target.GetComponent<Text>().color);
        Assert.NotNull(target.GetComponent<Outline>());
    }

    [Fact]
    public void RightSentenceExplodesTargetAndScores11()
    {
        Load();
        Game.Command("/start");
        string target = Target();
        // One right answer scores 11 and removes the target, so 7 of the 8 remain and a new target
        // is picked; the +11 shows only after a second of game time.
        Answer(1);
        Assert.Equal("11", TextOf("Score"));
        Assert.DoesNotContain(target, Column());
        Assert.Equal(7, Column().Length);
        Assert.NotNull(Target());
        Run(1);
        Assert.Equal("+11", TextOf("DisplayScore"));
    }

    [Fact]
    public void WrongSentenceTurnsSafeRedAndKeepsTarget()
    {
        Load();
        Game.Command("/start");
        string target = Target();
        // Say returns once the score changes or SAFE turns red; a sentence of another intent gives
        // red, so the score stays 0 and the target stays the same.
        Say(Example(Column().First(intent => intent != target)));
        Run(0.1f);
        Assert.Equal(target, Target());
        Assert.Equal("0", TextOf("Score"));
        Assert.True(GameObject.Find("Anchor").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, GameObject.Find("Quad").GetComponent<Renderer>().material.GetColor("_WireframeColor").r);
    }

    [Fact]
    public void EmptyLineSendsNothing()
    {
        Load();
        Game.Command("/start");
        // An empty line only logs Empty: after a second SafeText is still blank and SAFE is not
        // red.
        Game.Command("");
        Run(1);
        Assert.Contains("Empty", log.ToString());
        Assert.Equal("", TextOf("SafeText"));
        Assert.False(Red());
    }

    [Fact]
    public void SlowerAnswerScoresFewerPoints()
    {
        Load();
        Game.Command("/start");
        Answer(1);
        Run(5);
        Answer(1);
        // The first answer scores 11; the second, given five seconds later, must score 3 to 7, so
        // the total lies from 14 to 18.
        Assert.InRange(int.Parse(TextOf("Score")), 11 + 3, 11 + 7);
    }

    [Fact]
    public void DropsResumeAfterFourthRightAnswerUntilEveryIntentIsAnswered()
    {
        Load();
        Game.Command("/start");
        HashSet<string> seen = new HashSet<string>(Column());
        // Three answers leave 5 of 8 and no intent drops in the next 4 seconds; the fourth answer
        // leaves 4, and 4.5 seconds later there are 6, so two more have dropped.
        Answer(3);
        Run(4);
        Assert.Equal(5, Column().Length);
        Answer(1);
        Run(4.5f);
        Assert.Equal(6, Column().Length);
        Until(() =>
        {
            // Answers whenever more than two intents stand, or, once the log reads Game Over Rasa
            // Test, while any remain; over the whole round, 20 distinct intents must appear before
            // ExitPanel does.
            if (Column().Length > 2 || log.ToString().Contains("Game Over Rasa Test") && Column().Length > 0)
            {
                Answer(1);
            }
            seen.UnionWith(Column());
            return GameObject.Find("ExitPanel") != null;
        });
        Assert.Equal(20, seen.Count);
    }

    void Overflow()
    {
        Load();
        Game.Command("/start");
        // After four answers nothing more is said, so the column keeps filling until it overflows
        // and ExitPanel appears.
        Answer(4);
        Until(() => GameObject.Find("ExitPanel") != null);
    }

    [Fact]
    public void OverflowEndsGameAndExitStopsBot()
    {
        Overflow();
        // Game over freezes game time at timeScale 0, and /exit must set Engine.quit and then
        // close the bot's port.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(TextOf("Score"), TextOf("FinalScore"));
        Game.Command("/exit");
        Assert.True(Engine.quit);
        Until(() => !Bot());
    }

    [Fact]
    public void RestartPlaysAgain()
    {
        Overflow();
        // Restart puts timeScale back to 1 and empties the column; the eight intents return only
        // once the bot loads again.
        Game.Command("/restart");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("ExitPanel"));
        Assert.Empty(Column());
        Load();
        Assert.Equal(8, Column().Length);
    }

    [Fact]
    public void DownArrowStopsBotAndLaterAnswersGetNoVerdict()
    {
        Load();
        Game.Command("/start");
        // Once /down has stopped the bot, a right sentence gets no verdict, only the Second
        // Attempt log, so SAFE stays unred and the score stays 0.
        Game.Command("/down");
        Until(() => !Bot());
        Game.Command(Example(Target()));
        Until(() => log.ToString().Contains("Second Attempt"));
        Assert.False(Red());
        Assert.Equal("0", TextOf("Score"));
    }
}
