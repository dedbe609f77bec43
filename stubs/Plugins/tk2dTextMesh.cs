// Stand-in for the tk2d (2D Toolkit) plug-in: a text mesh keeps its text; a text input shows its text in its label.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
}

public class tk2dUITextInput : MonoBehaviour
{
	public tk2dTextMesh inputLabel;
	public string emptyDisplayText = "";
	[SerializeField] string text = "";

	public string Text
	{
		get { return text; }
		set
		{
			text = value ?? "";
			if (inputLabel != null) inputLabel.text = text.Length > 0 ? text : emptyDisplayText;
		}
	}
}
