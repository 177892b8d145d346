// Stand-in for Unity's UI: the widgets keep what the scripts set; nothing is drawn.
namespace UnityEngine.UI {

	public class Text : Component {
		public string text = string.Empty;
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Image : Component {
		public float fillAmount = 1f;
	}

	public class Button : Component {
		public bool interactable = true;
	}
}
