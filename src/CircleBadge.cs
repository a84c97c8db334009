/*
 * Drives the badge drawn over one world circle. Init caches the manager references and the
 * starting background sprite, then builds the content once. After that, Update only reruns the
 * visibility check each frame, so strength, attack countdown, quest giver, boss label and select
 * prompt change only when RefreshContentAndVisibility or the public refresh methods are called
 * again. A circle owned by a human player gets village upgrade buttons; any other circle gets the
 * hostile group. The badge is visible only in world view, for a discovered circle that has a human
 * owner or positive strength and lies on camera.
 */
using UnityEngine.UI;
using UnityEngine;

public class CircleBadge : MonoBehaviour
{
    public GameObject visualGroup;
    public GameObject hostileCircleGroup;
    public Text strengthText;
    public Image backgroundImage;
    public Sprite attackingSprite;
    public GameObject attackTimerIcon;
    public GameObject attackingObject;
    public Text attackingText;
    /// <summary>
    /// Background sprite read in Init before anything can swap it; it is restored whenever the
    /// circle has no attack countdown.
    /// </summary>
    Sprite initialSprite;
    public GameObject showTokensButtonObject;
    public Text showTokensButtonText;
    public GameObject questGiverObject;
    public Image questGiverImage;
    public Text questGiverText, questGiverTextShadow;
    public GameObject bossGameObject;
    public Text bossText;
    
    
    public WorldCircle worldCircle;
    public Animator bossTextAnimator;

    public GameObject selectCircleObject;
    public Text selectCircleText;
    public Text selectCircleReputationCostText;
    public Button selectCircleButton;
    public ToolTipShower selectCircleToolTipShower;

    public GameObject markedToHelpInBattleObject;
    public Text battleTypeText;
    public GameObject battleTypeTextObject;
    

    //our team
    public GameObject yourCircleGroup;
    public GameObject villageUpgradeButtonPref;
    public Transform villageUpgradeButtonContent;

    General general;
    ManageContent manageContent;
    LocalizationManager localizationManager;
    ManageVillages manageVillages;

    /// <summary>
    /// Must run before the first Update, because RefreshVisibility dereferences general and
    /// worldCircle, which are only set here. initialSprite is read before RefreshContent can
    /// replace it with attackingSprite.
    /// </summary>
    public void Init(WorldCircle worldCircle)
    {
        this.worldCircle = worldCircle;
        GameObject managerObject = GameObject.Find("Manager");
        general = managerObject.GetComponent<General>();
        manageContent = general.manageContent;
        localizationManager = managerObject.GetComponent<LocalizationManager>();
        manageVillages = general.manageVillages;

        initialSprite = backgroundImage.sprite;
        RefreshContentAndVisibility();
    }

    private void Update()
    {
        RefreshVisibility();
    }

    /// <summary>
    /// RefreshVisibility runs right after, so the group switched on here may be switched off again
    /// in the same call.
    /// </summary>
    public void RefreshContentAndVisibility()
    {
        visualGroup.SetActive(true);
        RefreshContent();
        RefreshVisibility();
    }

    
    /// <summary>
    /// Any failed check hides the whole visual group: not in world view, undiscovered, a non-human
    /// owner with zero strength, or off camera with a 0.2 margin. The int-returning checks count as
    /// true when above zero.
    /// </summary>
    void RefreshVisibility()
    {
        if (general.viewID == ViewID.world && worldCircle.discovered > 0)  //because when circles are mouse dragged, not every circle is discovered
        {
            if (worldCircle.player.isHumanPlayer > 0 || worldCircle.GetPlayerStrength(worldCircle.player) > 0)
            {
                if (general.cameraMoves.WorldV3IsInCamera(transform.position, 0.2f) > 0)
                {
                    visualGroup.SetActive(true);

                    //hide boss text animator with sizes bigger or smaller than default to avoid pixelation
                    if (bossGameObject.activeSelf)
                    {
                        // The thresholds leave a gap between 29 and 30 where the animator keeps
                        // its last state, so hovering near one size does not toggle it every
                        // frame. Zooming from 31 to 29.5 leaves it disabled.
                        if (Camera.main.orthographicSize > 30) bossTextAnimator.enabled = false;
                        if (Camera.main.orthographicSize < 29) bossTextAnimator.enabled = true;
                    }
                }
                else
                {
                    visualGroup.SetActive(false);
                }
            }
            else
            {
                visualGroup.SetActive(false);
            }             
        }
        else
        {
            visualGroup.SetActive(false);
        }
    }
    
    

    /// <summary>
    /// Human-owned circles only rebuild upgrade buttons and return early. Other circles fill
    /// strength, attack icons, token button, quest giver, boss label, select prompt, help marker
    /// and battle type, in that order.
    /// </summary>
    void RefreshContent()
    {
        if (worldCircle.player.isHumanPlayer > 0)
        {
            hostileCircleGroup.SetActive(false);
            // Before world turn 2 no upgrade buttons are built and yourCircleGroup is left in
            // whatever state it had.
            if(general.worldTurnsManager.worldTurn >= 2)
            {               
                yourCircleGroup.SetActive(true);

                foreach (Transform child in villageUpgradeButtonContent)
                {
                    Destroy(child.gameObject);
                }

                foreach (VillageUpgradeType vut in manageContent.villageUpgradeTypes)
                {
                    // A button is made only for upgrade types whose level on this village is below
                    // maxLevel, so fully upgraded types disappear.
                    if(worldCircle.village.GetVillageUpgradeLevel(vut) < vut.maxLevel)
                    {
                        GameObject villageUpgradeButtonObject = Instantiate(villageUpgradeButtonPref, villageUpgradeButtonContent);
                        VillageUpgradeButton villageUpgradeButton = villageUpgradeButtonObject.GetComponent<VillageUpgradeButton>();
                        villageUpgradeButton.Init(worldCircle, vut, general);
                    }
                }
            }
            
            return;
        }

        //if circle is not visible, do not render it at all
        if(worldCircle.visualScale < worldCircle.visualScaleTarget)
        {
            yourCircleGroup.SetActive(false);
            hostileCircleGroup.SetActive(false);
            return;
        }

        yourCircleGroup.SetActive(false);
        hostileCircleGroup.SetActive(true);
        // Strength is divided by strengthDivider and floored at 1, so a guarded circle never reads
        // 0. For example, 250 with a divider of 1000 divides to 0 and shows as 1.
        strengthText.text = general.manageUI.NumbersToKilosMegasBillions(
            Mathf.Max(1, worldCircle.GetPlayerStrength(worldCircle.player) / general.strengthDivider));
        // -1 means no attack is pending. Otherwise the icons are rebuilt, one per remaining count
        // and capped at 10: a countdown of 14 gives 10 icons, and 3 gives 3.
        if (worldCircle.attackDoolDown != -1)
        {
            attackingObject.SetActive(true);
            backgroundImage.sprite = attackingSprite;
            foreach (Transform child in attackingObject.transform)
            {
                Destroy(child.gameObject);
            }
            for (int i = 0; i < Mathf.Min(worldCircle.attackDoolDown, 10); i++)
            {
                Instantiate(attackTimerIcon, attackingObject.transform);
            }
        }
        else
        {
            attackingObject.SetActive(false);
            backgroundImage.sprite = initialSprite;
        }


        int pid = worldCircle.player.id;

        // The token button is optional; when it is not assigned, this whole block is skipped.
        if (showTokensButtonObject)
        {
            // The count is shown only while the mouse is over this circle and its owner has a
            // token map entry here. A count of zero hides the button.
            if(general.worldUI.mouseWorldCircle == worldCircle && worldCircle.aiTokenMaps[pid] != null)
            {
                int tokenCount = worldCircle.aiTokenMaps[pid].CountNonNullsThatFitInlist();
                
                if (tokenCount > 0)
                {
                    showTokensButtonObject.SetActive(true);
                    showTokensButtonText.text = localizationManager.RTags1(localizationManager.dictionary["world_token_count_on_badge"], tokenCount.ToString());
                }
                else
                {
                    showTokensButtonObject.SetActive(false);
                }
            }
            else
            {
                showTokensButtonObject.SetActive(false);
            }
        }
        
        QuestGiver qg = worldCircle.FindFirstAliveQuestGiver();

        if (qg != null)
        {
            questGiverObject.SetActive(true);
            questGiverImage.sprite = qg.questGiverType.sprite;
        }
        else
        {
            questGiverObject.SetActive(false);
        }

        
        // The boss label shows while this circle is an area guard whose original guard has not
        // been defeated.
        if (worldCircle.circleInArea.isAreaGuard > 0 && worldCircle.circleInArea.originalGuardDefeated <= 0)
        {
            bossGameObject.SetActive(true);
            Area area = worldCircle.circleInArea.area;
            string bossText = "";
            bossText = general.localizationManager.dictionary["world_boss"].ToUpper();
            this.bossText.text = bossText;
        }
        else
        {
            bossGameObject.SetActive(false);
        }
        RefreshWithSelectCircleMode();
        RefreshMarkedToHelpVisual();
        // The battle type label is hidden while the world UI is temporarily hidden, and for battle
        // type id 0.
        if (general.manageUI.worldUITemporarilyHidden <= 0 && worldCircle != null && worldCircle.battleType != null && worldCircle.battleType.id != 0)
        {
            battleTypeTextObject.SetActive(true);
            battleTypeText.text = worldCircle.battleType.name;
        }
        else
        {
            battleTypeTextObject.SetActive(false);
        }
    }

    public void ShowTokens()
    {
        general.tokenAssigningUI.ShowCircleAITokensOfOwner(worldCircle);
    }

    /// <summary>
    /// Does nothing when there is no circle or no living quest giver on it.
    /// </summary>
    public void ShowQuestGiver()
    {
        if(worldCircle == null)
        {
            return;
        }
        QuestGiver qg = worldCircle.FindFirstAliveQuestGiver();
        if (qg != null)
        {
            general.questUI.ShowQuestGiver(qg);
        }
    }

    /// <summary>
    /// The prompt appears only if a select mode is active, a quest giver is selected, and that
    /// giver's player owns this circle. Only askHelp is handled. A circle already marked to help
    /// keeps the prompt in whatever state it had.
    /// </summary>
    public void RefreshWithSelectCircleMode()
    {
        if(general.managePowers.selectCircleMode == SelectCircleMode.none)
        {
            selectCircleObject.SetActive(false);
            return;
        }
        if (Application.isEditor)
        {
            Debug.Log("cid " + worldCircle.permaID + " selectCircleMode: " + general.managePowers.selectCircleMode + " qg: " +
                general.questUI.selectedQuestGiver);
        }


        QuestGiver qg = general.questUI.selectedQuestGiver;

        if(qg == null || qg.player != worldCircle.player)
        {
            selectCircleObject.SetActive(false);
            return;
        }

        if (Application.isEditor)
        {
            Debug.Log("cid " + worldCircle.permaID + " qg: " + qg.technicalName + " qg.player.id: " + qg.player.id +
               " wc.player.id: " + worldCircle.player.id);
        }

        int costInReputation = 0;
        
        

        if (general.managePowers.selectCircleMode == SelectCircleMode.askHelp)
        {
            if(worldCircle.markedToHelpInBattle <= 0)
            {
                selectCircleObject.SetActive(true);
                selectCircleText.text = localizationManager.dictionary["powers_ask_help"];

                costInReputation = general.managePowers.GetAskCircleForHelpReputationCost(worldCircle);
                selectCircleReputationCostText.text = costInReputation.ToString();
                // Cost and label turn red when the giver's reputation is below the cost, and white
                // otherwise. With reputation 4 and cost 5 they are red.
                if(qg.playerReputation < costInReputation)
                {
                    selectCircleReputationCostText.color = general.manageUI.colorRedUI;
                    selectCircleText.color = general.manageUI.colorRedUI;
                }
                else
                {
                    selectCircleReputationCostText.color = Color.white;
                    selectCircleText.color = Color.white;
                }                
            }
        }
        else
        {
            if (Application.isEditor)
            {
                Debug.LogError("RefreshWithSelectCircleMode: selectcirclemode not handled: " + general.managePowers.selectCircleMode);
            }
        }       
    }

    /// <summary>
    /// TrySelectCircle decides whether selecting this circle succeeds.
    /// </summary>
    public void SelectThisCircle()
    {
        general.managePowers.TrySelectCircle(worldCircle);
    }

    /// <summary>
    /// Shows the marker exactly while markedToHelpInBattle is above zero; RefreshContent calls this
    /// after the select prompt.
    /// </summary>
    public void RefreshMarkedToHelpVisual()
    {
        if(worldCircle.markedToHelpInBattle > 0)
        {
            markedToHelpInBattleObject.SetActive(true);
        }
        else
        {
            markedToHelpInBattleObject.SetActive(false);
        }
    }
}
