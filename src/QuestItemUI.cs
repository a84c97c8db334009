/*
 * A list row for one quest, for a MonoBehaviour. Init fills the text and icon and finds the
 * QuestUI on the scene object named Manager, which Click then uses. Update re-checks the quest
 * every frame and shows the started, succeeded, failed or reputation-needed markers. Select and
 * DeSelect swap the background sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestItemUI : MonoBehaviour
{
	public Image image;
	public Text text;
	public Quest quest;
	public GameObject startedObject;
	public GameObject succeededObject;
	public GameObject failedObject;
	public GameObject moreReputationNeededObject;
	public Text moreReputationNeededText;
	public int selected;
	public Sprite selectedSprite;
	Sprite initialSprite;
	public Image backgroundImage;

	QuestUI questUI;

	public void Init(Quest quest)
	{
		this.quest = quest;
		// On a null quest or a quest without a giver, the row is left uninitialized. Its questUI
		// stays null, so Click has nowhere to go.
		if (quest == null || quest.questGiver == null)
		{
			Debug.LogError("QuestItemUI.Init quest or quest.questgiver null");
			return;
		}

		// The starting background is cached before DeSelect, because DeSelect restores this
		// sprite.
		initialSprite = backgroundImage.sprite;

		quest.RefreshTextsAndSprite(0);
		text.text = quest.name;

		if (quest.sprite != null)
		{
			image.sprite = quest.sprite;
		}
		else
		{
			// A quest without its own sprite shows its giver type's sprite.
			image.sprite = quest.questGiver.questGiverType.sprite;
		}

		GameObject g = GameObject.Find("Manager");
		questUI = g.GetComponent<QuestUI>();

		DeSelect();
	}

	public void Click()
	{
		questUI.ShowOneQuest(quest);
	}

	// Update is called once per frame
	void Update()
	{
		// The result markers update only when startedObject is assigned. A finished quest shows
		// exactly one of succeeded or failed.
		if (startedObject)
		{
			if (quest.started > 0)
			{

				if (quest.finished > 0)
				{
					startedObject.SetActive(false);
					switch (quest.questResult)
					{
						case QuestResult.succeeded:
							succeededObject.SetActive(true);
							failedObject.SetActive(false);
							break;
						case QuestResult.failed:
							succeededObject.SetActive(false);
							failedObject.SetActive(true);
							break;
						default:
							Debug.LogError("QuestItemUI. quest finished but result not handled: " + quest.questResult);
							break;
					}
				}
				else
				{
					startedObject.SetActive(true);
					succeededObject.SetActive(false);
					failedObject.SetActive(false);
				}
			}
			else
			{
				startedObject.SetActive(false);
				succeededObject.SetActive(false);
				failedObject.SetActive(false);
			}
		}

		if (quest.PlayerLacksReputationForThis() > 0)
		{
			moreReputationNeededObject.SetActive(true);
			if (moreReputationNeededText)
			{
				moreReputationNeededText.text = quest.reputationToUnlock + " reputation needed to unlock";
			}
		}
		else
		{
			moreReputationNeededObject.SetActive(false);
		}
	}

	public void Select()
	{
		selected = 1;
		backgroundImage.sprite = selectedSprite;
	}

	public void DeSelect()
	{
		selected = 0;
		backgroundImage.sprite = initialSprite;
	}
}
