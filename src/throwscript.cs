/*
 * Launches a projectile with a charge-and-release control. OnMouseDown records when the press
 * began. While readyToShoot is true, each Update shows the held ball and starts ShootMouse. Once
 * the button is up and a charge is recorded, ShootMouse sets the speed from the hold time and aims
 * through the cursor. It spawns the projectile and hides the ball, then waits readytime and
 * re-arms. readyToShoot and chargeTime together decide whether a throw may happen. ShootTouch and
 * Shoot repeat the same sequence, ShootTouch reading the first touch instead of the mouse.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class throwscript : MonoBehaviour
{
	public Rigidbody projectile;
	/// <summary>
	/// A value of -1 means no press is pending; each throw sets it back to this.
	/// </summary>
	public float chargeTime = -1;
	public GameObject staticball;
	public bool readyToShoot = true;
	public int speed;
	public float readytime = 0.7f;
	public Vector3 target;
	public Ray ray;
	public RaycastHit hit;
	public int power;

	public virtual void Update()
	{
		if (readyToShoot)
		{
			staticball.active = true;
			// A fresh coroutine starts every frame while ready; it ends at once if the button is
			// still held or nothing was pressed.
			StartCoroutine_Auto(ShootMouse());
		}
		// Only an exact timeScale of 0.5 hides the ball.
		if (UnityEngine.Time.timeScale == 0.5f)
		{
			staticball.active = false;
		}
	}

	public virtual void OnMouseDown()
	{
		chargeTime = UnityEngine.Time.time;
	}

	public virtual IEnumerator ShootTouch()
	{
		if (UnityEngine.Input.touchCount >= 1)
		{
			if (UnityEngine.Input.GetTouch(0).phase == TouchPhase.Ended && chargeTime != -1)
			{
				readyToShoot = false;
				// Speed grows by 30 per second held, from a base of 80; a 2-second hold gives 140.
				// The cap here is 1550.
				speed = (int)(80 + 30 * (UnityEngine.Time.time - chargeTime));
				if (speed > 1550)
				{
					speed = 1550;
				}
				ray = Camera.mainCamera.ScreenPointToRay(UnityEngine.Input.GetTouch(0).position);
				Vector3 rayDirection = ray.direction;
				// Raising the direction's y before it is normalized tilts the throw upward, giving
				// it an arc.
				rayDirection.y += 0.2f;
				ray.direction = rayDirection;
				if (this.audio)
				{
					if (!audio.isPlaying)
					{
						audio.Play();
					}
				}
				if (Physics.Raycast(ray, out hit))
				{
					// The target is a point 100 units along the ray from the camera.
					target = ray.origin + ray.direction * 100;
				}
				else
				{
					target = ray.origin + ray.direction * 100;
				}
				// The direction is measured from this object, so the projectile leaves the thrower
				// and heads toward the camera-aimed point.
				Vector3 direction = target - this.transform.position;
				staticball.active = false;
				Rigidbody instantiatedProjectile = (Rigidbody)Instantiate(projectile, this.transform.position, Quaternion.FromToRotation(Vector3.forward, direction));
				instantiatedProjectile.velocity = direction.normalized * speed;
				// Keeps the new projectile from colliding with the thrower's own collider as it
				// spawns.
				Physics.IgnoreCollision(instantiatedProjectile.collider, collider);
				// readyToShoot stays false during this wait, which stops Update from starting
				// further throws.
				yield return new WaitForSeconds(readytime);
				readyToShoot = true;
				chargeTime = -1;
			}
		}
	}

	public virtual IEnumerator ShootMouse()
	{
		if (!UnityEngine.Input.GetMouseButton(0) && chargeTime != -1)
		{
			readyToShoot = false;
			speed = (int)(80 + 30 * (UnityEngine.Time.time - chargeTime));
			// With mouse input, the cap is 550, which is reached after about 15.7 seconds:
			// (550-80)/30.
			if (speed > 550)
			{
				speed = 550;
			}
			ray = Camera.mainCamera.ScreenPointToRay(UnityEngine.Input.mousePosition);
			Vector3 rayDirection = ray.direction;
			rayDirection.y += 0.2f;
			ray.direction = rayDirection;
			RaycastHit hit = default(RaycastHit);
			if (this.audio)
			{
				if (!audio.isPlaying)
				{
					audio.Play();
				}
			}
			if (Physics.Raycast(ray, out hit))
			{
				target = ray.origin + ray.direction * 100;
			}
			else
			{
				target = ray.origin + ray.direction * 100;
			}
			Vector3 direction = target - this.transform.position;
			staticball.active = false;
			Rigidbody instantiatedProjectile = (Rigidbody)Instantiate(projectile, this.transform.position, Quaternion.FromToRotation(Vector3.forward, direction));
			instantiatedProjectile.velocity = direction.normalized * speed;
			Physics.IgnoreCollision(instantiatedProjectile.collider, collider);
			yield return new WaitForSeconds(readytime);
			readyToShoot = true;
			chargeTime = -1;
		}
	}

	public virtual IEnumerator Shoot()
	{
		if (!UnityEngine.Input.GetMouseButton(0) && chargeTime != -1)
		{
			readyToShoot = false;
			speed = (int)(80 + 30 * (UnityEngine.Time.time - chargeTime));
			if (speed > 550)
			{
				speed = 550;
			}
			ray = Camera.mainCamera.ScreenPointToRay(UnityEngine.Input.mousePosition);
			Vector3 rayDirection = ray.direction;
			rayDirection.y += 0.2f;
			ray.direction = rayDirection;
			RaycastHit hit = default(RaycastHit);
			if (this.audio)
			{
				if (!audio.isPlaying)
				{
					audio.Play();
				}
			}
			if (Physics.Raycast(ray, out hit))
			{
				target = ray.origin + ray.direction * 100;
			}
			else
			{
				target = ray.origin + ray.direction * 100;
			}
			Vector3 direction = target - this.transform.position;
			staticball.active = false;
			Rigidbody instantiatedProjectile = (Rigidbody)Instantiate(projectile, this.transform.position, Quaternion.FromToRotation(Vector3.forward, direction));
			instantiatedProjectile.velocity = direction.normalized * speed;
			Physics.IgnoreCollision(instantiatedProjectile.collider, collider);
			yield return new WaitForSeconds(readytime);
			readyToShoot = true;
			chargeTime = -1;
		}
	}

	public virtual void Main()
	{
		staticball.active = false;
	}
}
