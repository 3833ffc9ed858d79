/*
 * Keeps its GameObject alive across scene loads by marking it DontDestroyOnLoad in Awake.
 */
using UnityEngine;

public class DDOL : MonoBehaviour
{
    void Awake() 
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
