/*
 * Plays a freeze effect's sprite animation. Awake finds the object named "Manager" and caches
 * General, ManageContent, the SpriteRenderer and ManualAnimation. Reset, run from Start and
 * callable again later, restarts the animation with this object's sprites and the frame end times
 * held by ManageContent, and does nothing when no ManualAnimation is attached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;
using UnityEngine.Networking;

public class Freeze : MonoBehaviour
{
	public List<Sprite> sprites = new List<Sprite>();
	public List<int> frameEndTimes = new List<int>();
	public GameObject manager;
	public General general;
	public ManageContent manageContent;

	private SpriteRenderer spriteRenderer;
	private ManualAnimation manualAnimation;

	void Awake()
	{
		manager = GameObject.Find("Manager");
		general = manager.GetComponent<General>();
		manageContent = general.manageContent;
		spriteRenderer = GetComponent<SpriteRenderer>();
		manualAnimation = GetComponent<ManualAnimation>();
	}

	// Use this for initialization
	void Start()
	{
		Reset();
	}

	public void Reset()
	{
		if (manualAnimation == null)
		{
			return;
		}
		manualAnimation.Init(spriteRenderer, sprites, manageContent.freezeFrameEndTimes, 1);
	}
}
