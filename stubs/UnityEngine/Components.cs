// Stand-in for Unity's built-in components: SpriteRenderer, Camera, BoxCollider, AudioSource, AudioClip, UI.Text.
namespace UnityEngine {
	public class SpriteRenderer : Behaviour {
		public Color color = Color.white;
	}

	// Orthographic: world units to pixels around the camera's position.
	public class Camera : Behaviour {
		public float orthographicSize = 5;

		public Vector3 WorldToScreenPoint (Vector3 position) {
			float pixelsPerUnit = Screen.height / (2 * orthographicSize);
			Vector3 eye = transform.position;
			return new Vector3 ((position.x - eye.x) * pixelsPerUnit + Screen.width / 2f, (position.y - eye.y) * pixelsPerUnit + Screen.height / 2f, position.z - eye.z);
		}
	}

	public class BoxCollider : Component {
		public bool enabled = true;
	}

	public class AudioClip : Object {
		public AudioClip (string name) {
			this.name = name;
		}
	}

	public class AudioSource : Behaviour {
		public void PlayOneShot (AudioClip clip, float volumeScale) {
			if (clip == null) {
				Debug.Log ("PlayOneShot was called with a null AudioClip.");
				return;
			}
			Debug.Log ("[Audio] " + clip.name + " at volume " + volumeScale);
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text;
	}
}

namespace UnityEngine.Purchasing {
	// Only the namespace is used.
	internal class Namespace {
	}
}
