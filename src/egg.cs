/*
 * Moves a CharacterController along a fixed forward direction at a random speed and plays walk,
 * jump or idle animations. Main sets up the controller, the directions and the random values that
 * Update reads every frame. A collider named trigger zeroes speed, so walk starts the idle
 * coroutine, which restores the saved speed after idletime seconds.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class egg : MonoBehaviour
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
					// Animation playback rate follows movement speed scaled by modifier, so faster
					// eggs step faster.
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
			
			
		// SimpleMove takes a per-second velocity and applies gravity itself, so it still runs
		// while speed is zero.
		controller.SimpleMove(forward * walkspeed);
	}

	public virtual IEnumerator idle()
	{
		// randomanim is 0 to 99, so the bands give idle3 6 values, idle5 15, idle2 20, idle1 40
		// and idle4 19 out of 100.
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
		if(trigger.tag=="bomb")
		{
			var explode = Instantiate(explodePrefab, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
		if(trigger.name=="chicken(Clone)")
		{
			controller.Move(right*0.25f);
		}
		if(trigger.name=="trigger")
		{
			// Saving speed before zeroing it lets idle restore it later.
			storedspeed=speed;
			speed=0;
		}
		if(trigger.name=="ball(Clone)")
		{
			var explode2 = Instantiate(explodePrefab, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
		// Runs after every branch, so a chicken clone shifts the egg 0.5 units right in total.
		// Destroy takes effect at frame end, so this still runs after an explosion.
		controller.Move(right*0.25f);
	}

	public virtual void Main()
	{
		controller = GetComponent<CharacterController>();
		// The directions are taken once from the spawn rotation and stay fixed in world space
		// afterwards.
		forward = transform.TransformDirection(Vector3.forward);
		right=transform.TransformDirection(Vector3.right);
		
		speed=Random.Range(minspeed,maxspeed);
		idletime=Random.Range(minidletime,maxidletime);
		// The integer overload excludes 100, giving 0 to 99, while the float ranges above include
		// both ends.
		randomanim=Random.Range(0,100);

	}
}
