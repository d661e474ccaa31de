/*
 * Shows a "You WIN" label that, after three seconds, is replaced by an "Again?" button that
 * reloads scene 0. A sound on/off toggle is drawn the whole time. All GUI is laid out in a fixed
 * 420-by-630 space, scaled to the real screen through GUI.matrix, which is restored afterwards.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class win : MonoBehaviour
{
	private float originalWidth = 420;
	private float originalHeight;
	private Vector3 scale;
	public GUISkin myskin;
	public bool showmenu;
	public string youwingui;

	public win()
	{
		// 420 × 1.5 = 630, the height of the layout space.
		originalHeight = originalWidth * 1.5f;
		youwingui = "You WIN";
	}

	/// <summary>
	/// Because Start returns IEnumerator, Unity runs it as a coroutine, so the wait does not block
	/// anything.
	/// </summary>
	public virtual IEnumerator Start()
	{
		yield return new WaitForSeconds(3);
		youwingui = " ";
		showmenu = true;
	}

	public virtual void OnGUI()
	{
		GUI.skin = myskin;
		scale.x = Screen.width / originalWidth;
		scale.y = Screen.height / originalHeight;
		scale.z = 1;
		Matrix4x4 prevMatrix = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
		// The button shows only when the volume is exactly 1 or exactly 0; any other volume shows
		// none.
		if (AudioListener.volume == 1)
		{
			if (GUI.Button(new Rect(400, 610, 50, 50), string.Empty, "soundOn"))
			{
				AudioListener.volume = 0;
			}
		}
		else if (AudioListener.volume == 0)
		{
			if (GUI.Button(new Rect(400, 610, 50, 50), string.Empty, "soundOff"))
			{
				AudioListener.volume = 1;
			}
		}
		GUI.Label(new Rect(175, 270, 80, 20), youwingui, "small");
		if (showmenu)
		{
			// The offsets of the nested groups add up, so the button's top-left corner sits at
			// (120, 195) in layout space.
			GUI.BeginGroup(new Rect(55, 30, 1280, 1170));
			GUI.BeginGroup(new Rect(55, 150, 280, 170));
			GUI.Box(new Rect(0, 0, 210, 60), " ");
			if (GUI.Button(new Rect(10, 15, 190, 50), "Again?"))
			{
				Application.LoadLevel(0);
			}
			GUI.EndGroup();
			GUI.EndGroup();
		}
		GUI.matrix = prevMatrix;
	}

	public virtual void Main()
	{
		Time.timeScale = 1;
	}
}
