using UnityEngine; 

[System.Serializable] 
public class PitchRandom : RandomBetween
{
    // Overrides for default system values so in normal operation the user doesn't have to
    // see unnecessary settings.
    public PitchRandom ()
    {
        // Pitch range is 1 to 2, so sounds never play below normal pitch.
        MinLimit = 1f;
        MaxLimit = 2f;
        Min = MinLimit;
        Max = MaxLimit;
    }
}
