/*
 * Writes version into the label at start, then rewrites it every frame whenever the text differs,
 * in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UILabelGameVersion : MonoBehaviour {
	public UILabel label;
	public string version = "1.0.5";
	// Use this for initialization
	void Start () {
		if (label != null) {
			label.text = version;
			label.gameObject.SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (label != null) {
			if (!label.text.Equals(version)) {
				label.text = version;
			}
		}
	}
}
