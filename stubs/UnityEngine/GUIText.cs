// Stand-in for Unity: GUIText and GUITexture, components showing a line of text or a texture on screen.
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
	}
}
