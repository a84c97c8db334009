/*
 * Shows floating text above a game object, written into a main Text and two shadow Text copies.
 * Init sets the text, target, vertical offset and lifetime, and plays a sound when the target is
 * on screen. Update keeps the bubble above its target and destroys it once time runs out or the
 * target is gone. NewRound destroys it after two rounds. DestroyDetailed removes it from
 * manageUI.textBubbles before destroying, so the list holds no destroyed bubbles.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBubble : MonoBehaviour
{
	GameObject manager;
	public General general;
	public Net net;
	public ManageSound manageSound;
	public ManageUI manageUI;
	public Text text;
	public Text textShadow1;
	public Text textShadow2;
	float duration = 2;
	public GameObject targetObject;
	int durationInRounds = 2;
    [SerializeField] public TextBubbleType textBubbleType;
	float offY;
	void Awake()
    {
		manager = GameObject.FindGameObjectWithTag("Manager");
		general = manager.GetComponent<General>();
		net = manager.GetComponent<Net>();
		manageSound = general.manageSound;
		manageUI = general.manageUI;
		text = transform.Find("Text").gameObject.GetComponent<Text>();
		textShadow1 = transform.Find("TextShadow1").gameObject.GetComponent<Text>();
		textShadow2 = transform.Find("TextShadow2").gameObject.GetComponent<Text>();
		duration = 2;
		durationInRounds = 2;
	}

	void Update()
	{
		duration -= Time.deltaTime;
		if (duration <= 0 || targetObject == null)
		{
			// Destroy takes effect at the end of the frame, so the position update below still
			// runs this frame when the target exists.
			DestroyDetailed();
		}
		if (targetObject != null)
		{
			// Sits 1.4 world units above the target plus offY, keeping its own z.
			transform.position = new Vector3 (targetObject.transform.position.x, targetObject.transform.position.y + 1.4f + offY, transform.position.z); 
		}
	}

	public void NewRound()
	{
		durationInRounds--;
		if (durationInRounds <= 0)
		{
			DestroyDetailed();
		}
	}

	public void Init(string ttext, GameObject ttargetObject, float duration2, TextBubbleType textBubbleType, float offY = 0f)
	{
		if (general.soundSetting > 0 && general.loadSounds > 0)
		{
			// The position is converted into the integer space of visibleRectWorld: x is scaled by
			// 1000 and y by general.angleY. Example: x 2.5 becomes 2500.
			V2Int pos = new V2Int(Mathf.RoundToInt(ttargetObject.transform.position.x * 1000), Mathf.RoundToInt(ttargetObject.transform.position.y * general.angleY));
			if (manageUI.cameraMoves.visibleRectWorld.Contains(pos) == true)
			{
				manageSound.PlaySoundOnScreen(manageSound.textBubbleSound, 0, 0);
			}
		}
		this.textBubbleType = textBubbleType;
		this.offY = offY;
		UpdateText(ttext);
		targetObject = ttargetObject;
		duration = duration2;
	}

	public void UpdateText(string str)
    {
		text.text = str;
		textShadow1.text = str;
		textShadow2.text = str;
	}

	public void DestroyDetailed()
	{
		general.manageUI.textBubbles.Remove(gameObject.GetComponent<TextBubble>());
        Destroy(gameObject);
	}
}
