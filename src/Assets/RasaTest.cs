/*
 * Runs the word-matching game against a chatbot server reached over HTTP. Initiate posts a
 * greeting, and its reply becomes a shuffled intent list that InvokeIntents drops as falling text
 * labels. Intro watches AllIntents before play can begin. Text typed and sent with Return is
 * ranked by the server, and RemoveIntent compares the top name with the target chosen by
 * SelectRandomIntents. A hit removes the target, scores by elapsed time and picks a new target; a
 * miss flashes red, while Update drives the flashes, timer and score count-up through shared
 * flags.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class RasaTest : MonoBehaviour
{
    // Start is called before the first frame update
    GameObject Safe, TestText, Score, DisplayScore, ExitPanel, userInput, Explosion, FinalScore, AnimateTextObject;
    /// <summary>
    /// Shuffled intent names; invoke is the index of the next one to drop, so removals must keep
    /// the two in step.
    /// </summary>
    List<string> Intentresult = new List<string>();
    List<string> IntentRankingList = new List<string>();
    /// <summary>
    /// Name and confidence pairs in reply order; RemoveIntent reads only the first.
    /// </summary>
    List<KeyValuePair<string, float>> IntentRankingC = new List<KeyValuePair<string, float>>();
    float lerpDuration = 1.0f;

    /// <summary>
    /// invoke counts dropped intents, startIntentDrops counts hits, score holds the last hit's
    /// points and Increscore the value shown during the count-up.
    /// </summary>
    int score, Actualscore, startIntentDrops, invoke, Increscore;
    /// <summary>
    /// lerpValue runs from 0 to 1 over each flash; measureTime is the number of seconds counted
    /// while startTime is set.
    /// </summary>
    float lerpValue, measureTime;
    bool toRed, toGreen, startTime, DropIntents, RunOnce = true, AnimateText, AllIntentsLoaded, animateIncre;
    string SafeToRemoveMatchedName;
    List<JObject> obj;
    void Start()
    {
        // Includes inactive objects, so the hidden score popup and exit panel are found.
        GameObject[] objs = Resources.FindObjectsOfTypeAll<GameObject>();

        for (int i = 0; i < objs.Count(); i++)
        {
            if (objs[i].transform.name == "DisplayScore")
            {
                DisplayScore = objs[i];
                break;
            }
        }

        for (int i = 0; i < objs.Count(); i++)
        {
            if (objs[i].transform.name == "ExitPanel")
            {
                ExitPanel = objs[i];
                break;
            }
        }


    }

    public void Initiate()
    {
        Safe = GameObject.Find("SAFE");
        userInput = GameObject.Find("UserInput");
        // The reply to this greeting is what FillIntents parses into the intent list.
        StartCoroutine(PostRequest("hi", "FillIntents"));
        userInput.GetComponent<InputField>().interactable = false;
        Score = GameObject.Find("Score");
        Explosion = GameObject.Find("Main Camera");



    }

    IEnumerator PostRequest(string message, string handler)

    {
        string uri = "http://localhost:5005/webhooks/rest/webhook";

        // JsonConvert.ToString quotes and escapes the message, so typed quotes or backslashes keep
        // the body valid JSON.
        string postData = "{\"sender\":\"Rasa\",\"message\":" + JsonConvert.ToString(message) + "}";
        UnityWebRequest uwr = new UnityWebRequest(uri, "POST");
        byte[] jsonToSend = new UTF8Encoding().GetBytes(postData);
        uwr.uploadHandler = new UploadHandlerRaw(jsonToSend);
        uwr.downloadHandler = new DownloadHandlerBuffer();
        uwr.SetRequestHeader("Content-Type", "application/json");
        yield return uwr.SendWebRequest();

        if (uwr.isNetworkError)
        {
            Debug.Log("Error While Sending: " + uwr.error);
        }

        // Expects a JSON array of message objects; any parse failure schedules a fresh greeting
        // request after 20 seconds, whatever the handler was.
        try{obj = JsonConvert.DeserializeObject<JArray>(uwr.downloadHandler.text).ToObject<List<JObject>>();}
        catch (Exception e)
        {
          
            Debug.Log(e);
            obj = null;
            Debug.Log("Second Attempt");
            Invoke("ReInitiate", 20f);

        }
        if (obj != null)
        {

            if (handler.Contains("FillIntents"))
            {
                FillIntents(obj);
            }

            if (handler.Contains("IntentRanking"))
            {
                IntentRanking(obj);
            }

        }
    }

    void ReInitiate()
    {
        StartCoroutine(PostRequest("hi", "FillIntents"));
    }

    void FillIntents(List<JObject> re)
    {
        // Takes the first message's last property value as text and splits it on commas; e.g.
        // "[greet, goodbye]" gives "[greet" and " goodbye]", which the next step turns into greet
        // and goodbye.
        List<string> Intents = new List<string>(new List<string>(re[0].Last.Select(c => c.ToString()))[0].Split(','));

        for (int i = 0; i < Intents.Count(); i++)
        {
            // Strips everything but letters, digits and underscores.
            Intentresult.Add(Regex.Replace(Intents[i], "[^\\w\\d]", ""));
        }

        System.Random r = new System.Random();
        // Swaps each position from the end down to index 2 with a random index at or below it, so
        // intents drop in a mixed order.
        for (int i = Intentresult.Count - 1; i > 1; i--)
        {
            int j = r.Next(i+1);
            var value = Intentresult[j];
            Intentresult[j] = Intentresult[i];
            Intentresult[i] = value;
        }

        GameObject[] objs = Resources.FindObjectsOfTypeAll<GameObject>();

        for (int i = 0; i < objs.Count(); i++)
        {
            if (objs[i].transform.name == "TestText")
            {
                TestText = objs[i];
                break;
            }
        }

        for (int i = 0; i < objs.Count(); i++)
        {
            if (objs[i].transform.name == "FinalScore")
            {
                FinalScore = objs[i];
                break;
            }
        }


        InvokeRepeating("InvokeIntents", 1f, 1f);
    }


    void InvokeIntents()
    {
        // After eight drops the bot is reported ready and AllIntentsLoaded is set for Intro.
        // CancelInvoke stops every pending Invoke on this component, this repeat included. With
        // fewer than eight intents, invoke stops at the count and this branch never runs.
        if (invoke == 8 && !AllIntentsLoaded)
        {
            var ready = GameObject.Find("ReadyCheck").GetComponent<Text>();
            ready.text = "Bot Loaded Successfully \n Press Play";
            CancelInvoke();
            AllIntentsLoaded = true;
            AllIntents();
            return;
        }

        if (invoke >= Intentresult.Count())
        {
            Debug.Log("Game Over Rasa Test");
            return;
        }
        GameObject intent = Instantiate(TestText);
        intent.AddComponent<BoxCollider2D>();
        // The physics bodies let the clone fall and collide; Instantiate names it TestText(Clone),
        // which is what GameOver and CollisionScript match on.
        intent.AddComponent<Rigidbody2D>().gravityScale = 10;
        GameObject mainPanel = GameObject.Find("MainPanel");
        GameObject panel = GameObject.Find("INTENTS");
        intent.transform.SetParent(mainPanel.transform.GetChild(1));
        intent.transform.localPosition = new Vector2(0, panel.transform.localPosition.y);
        Color32 newCol = new Color32(144, 0, 238, 255);
        intent.GetComponent<Text>().color = newCol;
        intent.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(692, 28.3f);
        intent.GetComponent<BoxCollider2D>().size = new Vector2(691.5485f, intent.GetComponent<RectTransform>().rect.height + 20f);
        intent.GetComponent<Text>().fontSize = 25;
        intent.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
        intent.transform.localScale = new Vector3(1, 1, 1);
        intent.GetComponent<Text>().text = Intentresult[invoke];
        // RemoveIntent lowers this when an intent that has already dropped leaves the list.
        invoke++;
    }


    void IntentRanking(List<JObject> obj)
    {

        // The ranking comes from the reply's second message, split on commas like the intent list.
        List<string> Ranking = new List<string>(new List<string>(obj[1].Last.Select(c => c.ToString()))[0].Split(','));


        for (int i = 0; i < Ranking.Count(); i++)
        {
            // Dots and colons are kept so entries such as name:greet and confidence:0.93 survive.
            IntentRankingList.Add(Regex.Replace(Ranking[i], "[^\\.\\:\\w\\d]", ""));
        }


        int r = 0, s = 1;

        for (int i = 0; i < (IntentRankingList.Count / 2); i++)
        {

            // Entries alternate name, then confidence: the first pass turns name:greet and
            // confidence:0.93 into (greet, 0.93). Invariant culture reads the dot in any locale,
            // and an unpaired trailing entry is ignored.
            IntentRankingC.Add(new KeyValuePair<string, float>(IntentRankingList[r].Replace("name:", ""), float.Parse(IntentRankingList[s].Replace("confidence:", ""), CultureInfo.InvariantCulture)));
            r = r + 2;
            s = s + 2;

        }

        RemoveIntent();
    }

    /// <summary>
    /// Maps whole seconds to points: 0 gives 11, 1 gives 10, 2 and 3 give 9, down to 8 giving 4,
    /// and 9 or more giving 3.
    /// </summary>
    void CalculatePoints(float seconds)
    {
        // The integer part comes from the invariant text form: 3.7 becomes "3.7", then 3, which
        // gives 9 points.
        string[] Splits = seconds.ToString(CultureInfo.InvariantCulture).Split('.');
        int converTime = Int32.Parse(Splits[0]);
        if (converTime == 0)
        {
            score = 11;
        }
        if (converTime == 1)
        {
            score = 10;
        }
        if (converTime == 2)
        {
            score = 9;
        }

        if (converTime == 3)
        {
            score = 9;
        }

        if (converTime == 4)
        {
            score = 8;
        }

        if (converTime == 5)
        {
            score = 7;
        }


        if (converTime == 6)
        {
            score = 6;
        }
        if (converTime == 7)
        {
            score = 5;
        }


        if (converTime == 8)
        {
            score = 4;
        }
        if (converTime >= 9)
        {
            score = 3;
        }

        // Resetting here means the next answer is timed from zero.
        measureTime = 0;
    }

    void RemoveIntent()
    {
        // A hit is when the target's text contains the top-ranked name as a substring.
        if (SafeToRemoveMatchedName.Contains(IntentRankingC[0].Key))
        {
            startTime = false;
            toGreen = true;
            Explosion.GetComponent<Explosion>().Initiate();
            // Before the first removal the timer is off and measureTime is 0, so the first hit
            // scores 11.
            CalculatePoints(measureTime);
            animateIncre = true;
            Actualscore = Actualscore + score;
            Score.GetComponent<Text>().text = Actualscore.ToString();
            FinalScore.GetComponent<Text>().text = Actualscore.ToString();
            AnimateText = false;
            string match = IntentRankingC[0].Key;
            var Panel = GameObject.Find("INTENTS");

            for (int i = 0; i < Panel.transform.childCount; i++)
            {

                if (Panel.transform.GetChild(i).GetComponent<Text>().text.Contains(match))
                {
                    // DestroyImmediate removes the child at once, so the childCount that
                    // SelectRandomIntents reads below no longer includes it.
                    DestroyImmediate(Panel.transform.GetChild(i).gameObject);
                    startTime = true;
                    break;

                }
            }

            // Keeps invoke on the next intent that has not dropped: with [a, b, c, d] and invoke
            // 3, removing b leaves [a, c, d] and invoke 2, so d drops next.
            if (Intentresult.Contains(match) && Intentresult.IndexOf(match) < invoke)
            {
                invoke = invoke - 1;
            }
            Intentresult.Remove(match);

            // On the fourth hit, Update's check resumes dropping; DropIntents lets that check see
            // each hit once.
            startIntentDrops = startIntentDrops + 1;


            DropIntents = true;
            Safe.transform.GetChild(0).GetComponent<Text>().text = "";

            if (Intentresult.Count() == 0)
            {
                Debug.Log("GameOver");
            }



            SelectRandomIntents();

        }


        else
        {

            // A miss starts the red flash, tints the box, plays a sound and refocuses the input
            // for another try.
            toRed = true;
            Color32 newCol = new Color32(195, 47, 69, 100);
            Safe.transform.GetComponent<Image>().color = newCol;
            GameObject.Find("Anchor").GetComponent<AudioSource>().Play();
            userInput.GetComponent<InputField>().ActivateInputField();
        }
    }

    /// <summary>
    /// Shows the typed text in the box, then sends it for ranking; RemoveIntent runs when the reply
    /// arrives.
    /// </summary>
    void FillIntheSafeBox(string d)
    {
        Safe.transform.GetChild(0).GetComponent<Text>().text = d;

        StartCoroutine(PostRequest(d, "IntentRanking"));
    }

    /// <summary>
    /// Marks one label under INTENTS as the target. It shows the label's first child, stores its
    /// text for RemoveIntent, colors it cyan with an outline and starts the pulse.
    /// </summary>
    public void SelectRandomIntents()
    {


        var Panel = GameObject.Find("INTENTS");
        if (RunOnce)
        {
            Panel.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            SafeToRemoveMatchedName = Panel.transform.GetChild(0).GetComponent<Text>().text;
            Panel.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
            Panel.transform.GetChild(0).gameObject.AddComponent<Outline>();
            Panel.transform.GetChild(0).GetComponent<Outline>().effectColor = Color.cyan;
            AnimateText = true;
            AnimateTextObject = Panel.transform.GetChild(0).gameObject;
            RunOnce = false;

        }

        else if (Panel.transform.childCount != 1 && Panel.transform.childCount != 0)
        {
            System.Random r = new System.Random(Panel.transform.childCount);
            int select = r.Next(Panel.transform.childCount);

            Panel.transform.GetChild(select).GetChild(0).gameObject.SetActive(true);
            SafeToRemoveMatchedName = Panel.transform.GetChild(select).GetComponent<Text>().text;
            Panel.transform.GetChild(select).GetComponent<Text>().color = Color.cyan;
            Panel.transform.GetChild(select).gameObject.AddComponent<Outline>();
            Panel.transform.GetChild(select).GetComponent<Outline>().effectColor = Color.cyan;
            AnimateText = true;
            AnimateTextObject = Panel.transform.GetChild(select).gameObject;
        }

        else if (Intentresult.Count() == 0)
        {
            // With no labels and no intents left, the game ends the same way GameOver ends it when
            // a text lands.
            Debug.Log("GameOver No Intents");
            Time.timeScale = 0;
            ExitPanel.SetActive(true);

        }

        else
        {
            Panel.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            SafeToRemoveMatchedName = Panel.transform.GetChild(0).GetComponent<Text>().text;
            Panel.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
            Panel.transform.GetChild(0).gameObject.AddComponent<Outline>();
            Panel.transform.GetChild(0).GetComponent<Outline>().effectColor = Color.cyan;
            AnimateText = true;
            AnimateTextObject = Panel.transform.GetChild(0).gameObject;

        }

        if (userInput != null)
        {
            userInput.GetComponent<InputField>().ActivateInputField();

        }
    }

    void AnimateObject()
    {
        // A destroyed target compares equal to null in Unity, which ends the pulse after
        // RemoveIntent removes it.
        if (AnimateTextObject == null)
        {
            AnimateText = false;
            return;
        }

        var outline = AnimateTextObject.GetComponent<Outline>();
        // Alpha goes from 0 to 1 and back every two seconds.
        outline.effectColor = new Color(0, 1, 1, Mathf.PingPong(Time.time, 1.0f));
    }

    public bool AllIntents()
    {
        return AllIntentsLoaded;
    }
    // Update is called once per frame
    void Update()
    {
        // Keypad 9 plays the explosion and a count-up to +10 without changing the total.
        if (Input.GetKeyDown(KeyCode.Keypad9))
        {
            animateIncre = true;
            score = 10;
            GameObject.Find("Main Camera").GetComponent<Explosion>().Initiate();
        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            if (userInput.GetComponent<InputField>().text == "")
            {
                Debug.Log("Empty");
            }

            else
            {
                // Clearing the old ranking keeps RemoveIntent from reading the previous reply's
                // first entry.
                IntentRankingList.Clear();
                IntentRankingC.Clear();
                FillIntheSafeBox(userInput.GetComponent<InputField>().text);
                userInput.GetComponent<InputField>().text = "";
                userInput.GetComponent<AudioSource>().Play();

            }




        }

        // The fourth hit makes drops resume every three seconds; DropIntents is cleared so only
        // one repeat starts, and later hits push startIntentDrops past 4.
        if (startIntentDrops == 4 && DropIntents)
        {
            InvokeRepeating("InvokeIntents", 1f, 3f);
            DropIntents = false;
        }

        if (AnimateText)
        {
            AnimateObject();
        }

        if (toGreen)
        {
            // lerpValue gains deltaTime divided by lerpDuration each frame, so a flash lasts about
            // one second.
            if (lerpValue < 1)
            {
                Color32 newCol = new Color32(44, 72, 53, 100);
                Safe.transform.GetComponent<Image>().color = newCol;

                lerpValue += Time.deltaTime / lerpDuration;
                var text = GameObject.Find("Misc").GetComponent<Text>();
                text.color = new Color(239, 255, 0, Mathf.PingPong(Time.time, 255));

                var material = GameObject.Find("Quad").GetComponent<Renderer>().material;
                material.SetColor("_WireframeColor", new Color(0, 1 , 0, Mathf.PingPong(Time.time, 1.0f)));
            }

            else
            {
                // When the flash ends, the wireframe color is restored, the Misc text becomes
                // transparent and the box gets its normal color back.
                toGreen = false;
                lerpValue = 0;
                Color32 newCol = new Color32(44, 92, 200, 255);
                var material = GameObject.Find("Quad").GetComponent<Renderer>().material;
                material.SetColor("_WireframeColor", newCol);
                var text = GameObject.Find("Misc").GetComponent<Text>();
                if (text != null)
                { text.color = new Color(239, 255, 0, 0); }

                if (Safe != null)
                {
                    Color32 oldCol = new Color32(46, 64, 128, 100);
                    Safe.transform.GetComponent<Image>().color = oldCol;
                }
            }

        }

        if (toRed)
        {

            // Uses the same one-second timing as the green flash and shares lerpValue with it.
            if (lerpValue < 1)
            {
                lerpValue += Time.deltaTime / lerpDuration;

                var material = GameObject.Find("Quad").GetComponent<Renderer>().material;
                material.SetColor("_WireframeColor", new Color(1, 0, 0, Mathf.PingPong(Time.time, 1.0f)));

            }

            else
            {
                toRed = false;
                lerpValue = 0;
                Color32 newCol = new Color32(44, 92, 200, 255);
                var material = GameObject.Find("Quad").GetComponent<Renderer>().material;
                material.SetColor("_WireframeColor", newCol);
            }

        }


        if (startTime)
        {
            // Counts game seconds from the last removal to the next hit.
            measureTime = measureTime + 1.0f * Time.deltaTime;
        }

        if (animateIncre)
        {
            // Shows +0, +1 and so on up to +score, one step per frame, so a score of 9 takes ten
            // frames; Explosion hides the popup after two seconds.
            if (Increscore <= score)
            {
                DisplayScore.GetComponent<Text>().text = "+" + Increscore;
                Increscore = Increscore + 1;
            }

            else
            {
                Increscore = 0;
                animateIncre = false;
            }


        }
    }
}
