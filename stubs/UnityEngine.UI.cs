// Stand-in for the Unity engine's UI (UnityEngine.UI.dll): the Text, Button and Image members the game's scripts call.
namespace UnityEngine.UI
{
	public class Text : Behaviour { public string text = string.Empty; }
	public class Button : Behaviour { public bool interactable = true; }
	public class Image : Behaviour { public Sprite sprite; }
}
