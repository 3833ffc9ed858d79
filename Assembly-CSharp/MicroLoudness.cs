/*
 * Measures microphone loudness through the required AudioSource. The MicroTest menu command
 * records from the default device into the clip and plays it muted. Update then scales the mean
 * absolute output sample by micSensitivity and logs values above 1.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MicroLoudness : MonoBehaviour {
    public float loudness;
    public float micSensitivity = 100;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Microphone.GetPosition("") > 0)
        {
            loudness = AverageVolume() * micSensitivity;


            if (loudness > 1)
            {
                Debug.Log(loudness);
            }
        }
	}
    [ContextMenu("MicroTest")]
    void MicroTestFunc()
    {
        audio.clip = Microphone.Start("", false, 1000, 44100);
        audio.mute = true;
        while (!(Microphone.GetPosition("") > 0)) { } // Wait until the recording has started.
        audio.Play();
    }
    float AverageVolume()
    {
        // Averages over 256 samples: if every sample is ±0.02 the mean is 0.02, and with
        // sensitivity 100 the loudness is 2, which gets logged.
        float[] data = new float[256];
        float mean = 0;
        audio.GetOutputData(data,0);
        foreach (float item in data)
        {
            mean += Mathf.Abs(item);
        }
        return mean / 256;

    }
    [ContextMenu("PlayAgain")]
    void PlayAgain()
    {
        audio.Play();
    }
}
