using UnityEngine; 

// This contains the parameters for each sound that the sound player will play.
[System.Serializable] 
public class SoundV
{ 
     // Contains our audio clip.
     public AudioClip Clip;  
    
     // This is the volume we want that specific sound to be played to. It's better to use this than
     // using a SetVolume method, because this is the only place we'll need to edit volumes.
     public float Volume; 
     
    /// <summary>
    /// Sounds default to full volume.
    /// </summary>
    public SoundV ()
    {
        Volume = 1;
    }   
} 
