/*
 * Toggles the background music mute on each Source call and pulses the END image's alpha every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayBackGround : MonoBehaviour
{
    GameObject Canvas;
    AudioSource audio;
    bool toggle;
    void Start()
    {
        Canvas = GameObject.Find("Canvas");
        audio = Canvas.GetComponent<AudioSource>();
        Source();
    }

    public void Source()
    {
        // toggle starts false, so the call from Start unmutes the music.
        toggle = !toggle;
        if (toggle) { audio.mute = false; }

        else { audio.mute = true; }
    }

    // Update is called once per frame
    void Update()
    {
        GameObject.Find("END").transform.GetComponent<Image>().color = new Color(1, 0.01f, 0, Mathf.PingPong(Time.time, 1.0f));
    }
}
