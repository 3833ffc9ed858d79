using UnityEngine; 

[System.Serializable]	
public class TimeRandom : RandomBetween
{ 
    // Overrides for default system values so in normal operation the user doesn't have to
    // see unnecessary settings.
    public TimeRandom ()
    {
        // Time range is 0 to 600.
        MinLimit = 0;
        MaxLimit = 600f;
        Min = MinLimit;
        Max = MaxLimit;
    }
}
