/*
 * Plays a main audio source at start, then random bang clips at random intervals, each play gated
 * on the "Option_SoundFXOn" preference being above zero.
 */
using UnityEngine;

public class FireworkBang : MonoBehaviour {

    public AudioSource audioSource;
    public AudioSource audioSourceMain;
    public AudioClip[] sfxBangs;

    float bangTimer;

	// Use this for initialization
	void Start () {

        bangTimer = Random.Range(3.0f, 4.5f);

        if (PlayerPrefs.GetInt("Option_SoundFXOn")>0)
            audioSourceMain.Play();

    }

    // Update is called once per frame
    void Update () {

        bangTimer -= Time.deltaTime;

        if (bangTimer < 0)
        {
            // The first bang comes after 3 to 4.5 s and later ones every 3.5 to 8.5 s; the timer
            // resets even with sound off, so the schedule keeps running silently.
            bangTimer = Random.Range(3.5f, 8.5f);

            if (PlayerPrefs.GetInt("Option_SoundFXOn") > 0)
            {
                // The integer Range excludes its upper bound, so every clip index from 0 to
                // Length-1 can be picked.
                audioSource.clip = sfxBangs[Random.Range(0, sfxBangs.Length)];
                audioSource.Play();
            }
        }

    }
}
