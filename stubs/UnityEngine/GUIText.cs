// Stand-in for Unity: GUIText, a component showing a line of text on screen.
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
	}
}
