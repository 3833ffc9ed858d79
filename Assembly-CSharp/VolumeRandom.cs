using UnityEngine; 

[System.Serializable]  
public class VolumeRandom : RandomBetween
{
    // Overrides for default system values so in normal operation the user doesn't have to
    // see unnecessary settings.
    public VolumeRandom ()
    {
        // Volume range is 0 to 1.
        MinLimit = 0f;
        MaxLimit = 1f;
        Min = MinLimit;
        Max = MaxLimit;
    }
}
