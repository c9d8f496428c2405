// The physics engine's answers, given by the host (the physics engine is not rebuilt): a flat road
// between two barriers for raycasts and wheels, the player car driven at a speed, a near miss and a hit.
using System.Linq;
using UnityEngine;

public static class FlatRoad
{
	/// <summary>Horizontal rays hit a barrier 10 m away, downward rays hit the road at height 0, and every wheel touches the road.</summary>
	public static void Use()
	{
		GameObject barrier = new GameObject("barrier") { tag = "rightSideBarrier" };
		Object.DontDestroyOnLoad(barrier);
		Physics.answer = (origin, direction, mask) =>
		{
			if (direction.y < -0.5f)
				return new RaycastHit { point = new Vector3(origin.x, 0f, origin.z), normal = Vector3.up, distance = origin.y, transform = barrier.transform };
			Vector3 d = direction.normalized;
			return new RaycastHit { point = origin + d * 10f, normal = -d, distance = 10f, transform = barrier.transform };
		};
		WheelCollider.ground = wheel => true;
	}

	/// <summary>The car this device drives: the one whose control is on (in multiplayer the other player's is off).</summary>
	public static GameObject PlayerCar()
	{
		PlayerCarControl control = Object.FindObjectsOfType<PlayerCarControl>().FirstOrDefault(c => c.enabled && !c.isDisabled);
		return control == null ? null : control.gameObject;
	}

	/// <summary>The player car driven at a speed (km/h): its rear wheel turns and it moves ahead, as the physics engine would (its wheels are on the road, see Use).</summary>
	public static void Drive(GameObject car, float speed, int frames)
	{
		PlayerCarControl control = car.GetComponent<PlayerCarControl>();
		control.rlWheelCollider.rpm = speed * 1000f / (control.rlWheelCollider.radius * 2f * Mathf.PI * 60f);
		car.rigidbody.velocity = Vector3.forward * (speed / 3.6f);
		for (int i = 0; i < frames; i++)
		{
			car.transform.position = car.transform.position + Vector3.forward * (speed / 3.6f * Time.deltaTime);
			PlayerLoop.RunFrame();
		}
	}

	/// <summary>The scripts on the object itself, which the physics engine tells of its contacts.</summary>
	static MonoBehaviour[] Scripts(GameObject go)
	{
		return go.GetComponentsInChildren<MonoBehaviour>().Where(script => script.gameObject == go).ToArray();
	}

	/// <summary>The nearest active object with the tag, or null.</summary>
	public static GameObject Nearest(GameObject car, string tag)
	{
		return GameObject.FindGameObjectsWithTag(tag).OrderBy(o => (o.transform.position - car.transform.position).magnitude).FirstOrDefault();
	}

	/// <summary>A near miss: the car leaves the trigger of the nearest traffic vehicle. False when no vehicle is there.</summary>
	public static bool Pass(GameObject car)
	{
		GameObject vehicle = Nearest(car, "vehicle");
		if (vehicle == null) return false;
		foreach (MonoBehaviour script in Scripts(car)) PlayerLoop.Send(script, "OnTriggerExit", vehicle.collider);
		return true;
	}

	/// <summary>The car hits the nearest object with the tag: the hit takes half its speed, and both report the collision. False when none is there.</summary>
	public static bool Hit(GameObject car, string tag)
	{
		GameObject other = Nearest(car, tag);
		if (other == null) return false;
		Vector3 point = (car.transform.position + other.transform.position) * 0.5f;
		car.rigidbody.velocity = car.rigidbody.velocity * 0.5f;
		Collide(car, other, point, Vector3.back);
		Collide(other, car, point, Vector3.forward);
		return true;
	}

	/// <summary>The collision as one side's scripts hear of it.</summary>
	static void Collide(GameObject self, GameObject other, Vector3 point, Vector3 normal)
	{
		Collision collision = new Collision { transform = other.transform, contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = self.collider } } };
		foreach (MonoBehaviour script in Scripts(self)) PlayerLoop.Send(script, "OnCollisionEnter", collision);
	}
}
