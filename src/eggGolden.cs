/*
 * Moves a CharacterController along a fixed forward direction at a random speed with walk, jump
 * and idle animations. It stops on entering a collider named trigger and resumes after a random
 * idle time. Only a ball clone destroys it, spawning two explodePrefab copies at its position.
 * Every trigger entry also nudges it sideways.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class eggGolden : MonoBehaviour
{
	private CharacterController controller;
	private Vector3 forward;
	private Vector3 right;

	public Transform explodePrefab;
	private float speed;
	public float minspeed;
	public float maxspeed;
	public float modifier = 1.0f;
	public float idletime = 1f;
	public float minidletime;
	public float maxidletime;
	private int autodestroytime = 25;
	private float storedspeed;
	private int randomanim;

	public virtual void Update()
	{
	    walk(speed);
	}

	public virtual void walk(float walkspeed)
	{
			if(speed!=0)
			{
				if (controller.isGrounded)
				{
					// Animation playback rate follows movement speed scaled by modifier.
					animation["walk"].speed = walkspeed * modifier;
					animation.Play("walk");
				}
				else
				{
					animation.CrossFade("jump");
				}
			}
			else
			{
				StartCoroutine(idle());
			}
			
			
		// SimpleMove takes a per-second velocity and applies gravity itself, so it also runs while
		// stopped.
		controller.SimpleMove(forward * walkspeed);
	}

	public virtual IEnumerator idle()
	{
		// randomanim is 0 to 99, giving idle3 6 values, idle5 15, idle2 20, idle1 40 and idle4 19
		// out of 100.
		if(randomanim<=5)
		{
			animation.CrossFade("idle3");
			yield return new WaitForSeconds (idletime);
			speed = storedspeed;
		}
		else if(randomanim<=20)
		{
			animation.CrossFade("idle5");
			yield return new WaitForSeconds (idletime);
			speed = storedspeed;
		}
		else if(randomanim<=40)
		{
			animation.CrossFade("idle2");
			yield return new WaitForSeconds (idletime);
			speed = storedspeed;
		}
		else if(randomanim<=80)
		{
			animation.CrossFade("idle1");
			yield return new WaitForSeconds (idletime);
			speed = storedspeed;
		}
		else
		{
			animation.CrossFade("idle4");
			yield return new WaitForSeconds (idletime);
			speed = storedspeed;
		}
	}

	public virtual void OnTriggerEnter(Collider trigger)
	{
		if(trigger.name=="chicken(Clone)")
		{
			controller.Move(right*0.25f);
		}
		if(trigger.name=="trigger")
		{
			// Saving speed before zeroing it lets idle restore it after idletime seconds.
			storedspeed=speed;
			speed=0;
		}
		if(trigger.name=="ball(Clone)")
		{
			var explode = Instantiate(explodePrefab, transform.position, Quaternion.identity);
			// Both copies spawn with the same position and rotation.
			var explode2 = Instantiate(explodePrefab, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
		// Runs after every branch, so a chicken clone shifts the egg 0.5 units right in total.
		controller.Move(right*0.25f);
	}

	public virtual void Main()
	{
		controller = GetComponent<CharacterController>();
		forward = transform.TransformDirection(Vector3.forward);
		// The directions are read once from the spawn rotation and never updated.
		right=transform.TransformDirection(Vector3.right);
		
		speed=Random.Range(minspeed,maxspeed);
		idletime=Random.Range(minidletime,maxidletime);
		// The integer overload excludes 100, while the float ranges above include both ends.
		randomanim=Random.Range(0,100);

	}
}
