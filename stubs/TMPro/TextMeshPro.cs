// Stand-in for TextMesh Pro's TextMeshPro component.
using UnityEngine;

namespace TMPro {
	public class TextMeshPro : Behaviour {
		public string text = string.Empty;
		public Color color = Color.white;
	}
}
