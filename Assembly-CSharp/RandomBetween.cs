using UnityEngine; 

[System.Serializable] 
public class RandomBetween
{ 
    // Base for the volume, pitch and time classes, which pick a random value
    // between a minimum and a maximum within their own limits.
    public float Min;
    public float Max;
    public float MinLimit;
    public float MaxLimit;

    /// <summary>
    /// At construction MinLimit and MaxLimit are still zero, so the range starts as 0 to 0 unless a
    /// subclass sets it.
    /// </summary>
    public RandomBetween ()
    {
        Min = MinLimit;
        Max = MaxLimit;
    }

    public float GetRandom ()
    {
        // Float Random.Range includes both ends, and the result is Min when Min equals Max.
        return Random.Range (Min,Max);
    }   
} 
