/*
 * A particle effect that either drops at a map position for a set time or follows an attached
 * object, removing itself when done. Awake registers it in manageMatch.droppableParticles and sets
 * a default lifetime of 2000. Drop reparents it under the map's things group and replaces that
 * lifetime; Init parents it to another object instead. Update destroys it once destroyTimer,
 * advanced by net.dTime, reaches destroyTimerMax. When destroyTimerMax is -1, it is destroyed
 * instead once the attached object is gone and two seconds have passed.
 */
using UnityEngine;

public class DroppableParticles : MonoBehaviour
{
	// Kinds in Ability.arrowParticles; 0 is none.
	public const int light = 1, dustLarge = 2, dustSmall = 3, darkness = 4, wax = 5;

	private GameObject manager;
	private General general;
	private ManageMatch manageMatch;
	private Net net;

	private ParticleSystem particleSys;

	private ParticleSystem particleSys2;

	private int destroyTimer;
	private int destroyTimerMax;

	private int stopEmittingDelay;

	private V2Int currentPos;
	private Circle circle;
	private GameObject attachedGameObject;

	private int existanceDuration;

	void Awake()
	{
		manager = GameObject.Find("Manager");
		general = manager.GetComponent<General>();
		manageMatch = general.manageMatch;
		net = general.net;
		particleSys = GetComponent<ParticleSystem> ();

		// The secondary system is optional; particleSys2 stays null when no child has that name.
		Transform particleSys2Transform = transform.Find("SecondaryParticles");
		if(particleSys2Transform != null) {
			particleSys2 = particleSys2Transform.GetComponent<ParticleSystem>();
		}

		destroyTimer = 0;
		existanceDuration = 0;

		manageMatch.droppableParticles.Add(this);
		
		destroyTimerMax = 2000;
	}

	/// <summary>
	/// Drops particles at the given circle position, exist for set number of milliseconds.
	/// </summary>
	public void Drop(V2Int currentPos, Circle circle, int destroyTimerMax = 5000, int stopEmissionDelay = 0)
	{
		transform.SetParent(manageMatch.generateMap.thingsGroup.transform);
		this.destroyTimerMax = destroyTimerMax;
		this.stopEmittingDelay = stopEmissionDelay;

		this.currentPos = currentPos;
		this.circle = circle;
	}

	public void Init(GameObject gameObject)
	{
		this.attachedGameObject = gameObject;
		transform.SetParent(attachedGameObject.transform);
	}


	void Update()
	{
		// SetParent keeps world scale by default, so reparenting under a scaled object changes
		// localScale. This forces it back to one.
		if(transform.localScale != Vector3.one)
		{
			transform.localScale = Vector3.one;
		}

		if (manageMatch.isPaused <= 0)
		{
			// Unpaused real time in milliseconds, used only for the grace period before the
			// attached-object check.
			existanceDuration += (int)(Time.deltaTime * 1000);
		}

		if (destroyTimerMax != -1)
		{
			destroyTimer += net.dTime;
			if (destroyTimer >= destroyTimerMax)
			{
				Destroy(gameObject);
			}
		}
		else if(attachedGameObject == null && existanceDuration > 2000)
		{
			Debug.LogWarning("droppableparticles: Attached gameobject null");
			Destroy(gameObject);
		}
	}
}
