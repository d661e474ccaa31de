/*
 * While looper is true, cross-fades every second to one of five idle animations, picked by a
 * random roll.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class winchicken : MonoBehaviour
{
	public int randomanim = 30;
	public bool looper;

	public virtual void Start()
	{
		StartCoroutine_Auto(rand());
	}

	public virtual IEnumerator rand()
	{
		while (looper)
		{
			idle();
			yield return new WaitForSeconds(1);
			// The roll is 0–99, so idle3 gets 6%, idle5 15%, idle2 20%, idle1 40% and idle4 19%.
			// The first pass uses the starting value of 30, which plays idle2.
			randomanim = UnityEngine.Random.Range(0, 100);
		}
	}

	public virtual void idle()
	{
		animation.wrapMode = WrapMode.PingPong;
		if (randomanim <= 5)
		{
			animation.CrossFade("idle3");
		}
		else if (randomanim <= 20)
		{
			animation.CrossFade("idle5");
		}
		else if (randomanim <= 40)
		{
			animation.CrossFade("idle2");
		}
		else if (randomanim <= 80)
		{
			animation.CrossFade("idle1");
		}
		else
		{
			animation.CrossFade("idle4");
		}
	}

	public virtual void Main()
	{
	}
}
