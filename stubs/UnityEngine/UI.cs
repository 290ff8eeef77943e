// Stand-in for Unity's UI components, not Unity's code: the members the game's scripts call.
namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = "";
		public TextAnchor alignment;
	}

	public class Image : Behaviour {
	}

	public class Button : Behaviour {
		public bool interactable = true;
	}

	// The scene wires onEndEdit; the start calls it when a typed edit ends.
	public class InputField : Behaviour {
		public string text = "";
		public System.Action<string> onEndEdit;
	}
}
