using UnityEngine;

/// <summary>
/// Draws one cell of a sprite sheet full screen, advancing at framesPerSecond and looping over
/// colCount by rowCount cells.
/// </summary>
public class AnimatedTexture : MonoBehaviour {

	public Texture2D texture;
    public Material mat;
    public int rowNumber;
    public int colNumber;

    private Vector2 size;
    private float lastTime;

	public float alpha = 1.0f;
	public int colCount = 4;
	public int rowCount = 4;  
	
	private int drawDepth = -1000;
	
	//total number of cells in texture
	private int totalCells = 4;
	
	//speed in frames per second
	public float framesPerSecond = 10;
	
    public bool useMaterial;


	void OnGUI () 
	{
		if (texture == null)
		{
			return;
		}
		
		alpha = Mathf.Clamp01(alpha);
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
		
		GUI.depth = drawDepth;
		
		totalCells = colCount * rowCount;
		
		// For example, at 10 fps and 2.35 s the index is 23, and with 16 cells it wraps to 7,
		// giving column 3, row 1.
		int index = (int) (Time.time * framesPerSecond);
		
		// repeat when exhausting all cells
		index = index % totalCells;
		
		// Size of every cell
		float sizeX = 1.0f / colCount;
		float sizeY = 1.0f / rowCount;
		var size = new Vector2(sizeX, sizeY);
		
		// split into horizontal and vertical index
		int uIndex = index % colCount;
		int vIndex = index / colCount;
		
		// build offset
		// v coordinate is the bottom of the image in opengl so we need to invert.
		float offsetX = (uIndex+colNumber) * size.x;
		float offsetY = (1.0f - size.y) - (vIndex+rowNumber) * size.y;

		Vector2 offset = new Vector2(offsetX, offsetY);


        if (!useMaterial)
        {

            GUI.DrawTextureWithTexCoords(new Rect(0, 0, Screen.width, Screen.height),
			                             texture, new Rect( offset.x,offset.y,  sizeX,sizeY) );                                   
        }
        else if (Event.current.type.Equals(EventType.Repaint))
        {
            Graphics.DrawTexture(new Rect(0, 0, Screen.width, Screen.height),
                                 texture, new Rect(offset.x, offset.y, sizeX, sizeY), 0, 0, 0, 0, GUI.color, mat);
        }

	}




	// Use this for initialization
	void Start () {
        alpha = 1.0f;
    }
}
