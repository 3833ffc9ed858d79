/*
 * When the player enters, starts a fade-out through FadeInOut.Instance and loads scene 4 two
 * seconds later.
 */
using System.Collections;
using UnityEngine;

public class Finish : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            StartCoroutine(Win());
        }
    }

    IEnumerator Win()
    {
        FadeInOut.Instance.FadeOut();
        yield return new WaitForSeconds(2.0f);
        Application.LoadLevel(4);
    }
}
