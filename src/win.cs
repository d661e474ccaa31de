using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class win : MonoBehaviour
{
	/// <summary>
	/// GUI is laid out for a 420 by 630 reference screen and scaled to fit.
	/// </summary>
	private float originalWidth = (float)(420);
	private float originalHeight;
	private Vector3 scale;
	public GUISkin myskin;
	public bool showmenu;
	public string youwingui;

	public win()
	{
		originalHeight = originalWidth * (float)(1.5f);
		youwingui = (string)("You WIN");
	}

	public virtual IEnumerator Start()
	{
		// Shows the win text for 3 seconds before swapping it for the replay menu.
		yield return new WaitForSeconds((float)(3));
		youwingui = (string)(" ");
		showmenu = true;
	}

	public virtual void OnGUI()
	{
		bool flag = true;
		GUI.skin = myskin;
		scale.x = Screen.width / originalWidth;
		scale.y = Screen.height / originalHeight;
		scale.z = (float)(1);
		// The previous GUI matrix is restored at the end so other GUI drawing stays unscaled.
		Matrix4x4 prevMatrix = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
		// The toggle is drawn only when volume is exactly 1 or 0; any other volume shows no
		// button.
		if (AudioListener.volume == 1)
		{
			if (GUI.Button(new Rect((float)(400), (float)(610), (float)(50), (float)(50)), (string)string.Empty, (string)"soundOn"))
			{
				AudioListener.volume = (float)(0);
			}
		}
		else if (AudioListener.volume == 0)
		{
			if (GUI.Button(new Rect((float)(400), (float)(610), (float)(50), (float)(50)), (string)string.Empty, (string)"soundOff"))
			{
				AudioListener.volume = (float)(1);
			}
		}
		GUI.Label(new Rect((float)(175), (float)(270), (float)(80), (float)(20)), (string)youwingui, (string)"small");
		if (showmenu == flag)
		{
			GUI.BeginGroup(new Rect((float)(55), (float)(30), (float)(1280), (float)(1170)));
			GUI.BeginGroup(new Rect((float)(55), (float)(150), (float)(280), (float)(170)));
			GUI.Box(new Rect((float)(0), (float)(0), (float)(210), (float)(60)), " ");
			if (GUI.Button(new Rect((float)(10), (float)(15), (float)(190), (float)(50)), "Again?"))
			{
				// Scene index 0 restarts the game.
				Application.LoadLevel(0);
			}
			GUI.EndGroup();
			GUI.EndGroup();
		}
		GUI.matrix = prevMatrix;
	}

	public virtual void Main()
	{
		Time.timeScale = (float)1;
	}
}
