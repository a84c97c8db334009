/*
 * Drives the battle phase cycle and reports what the action phase is still waiting for. Init must
 * run first: it fetches the sibling components, sets a 0.375 second delay and starts in
 * giveOrders. After placeBoughtUnits is entered, Update counts that delay down, scaled by game
 * speed, and then switches to action. During action, CustomUpdate scans the things and arrows and,
 * once nothing is unfinished, ends the action phase and returns to giveOrders. SetPhaseTo restarts
 * the timer and the net accumulated time and refreshes the label.
 */
using UnityEngine;
using UnityEngine.UI;


    public class ManagePhases : MonoBehaviour
    {
        public Text phaseText;
        public Phase phase;
        private string testStr;
        public Text phaseTestText;
        public string waitingForStr;
        /// <summary>
        /// Seconds left before placeBoughtUnits moves on to action; SetPhaseTo restarts it.
        /// </summary>
        private float nextPhaseTimer;
        private float nextPhaseTimerMax;
        private General general;
        private ManageContent manageContent;
        private Net net;
        private ManageMatch manageMatch;
        private LocalizationManager localizationManager;

        public void Init()
        {
            this.general = base.GetComponent<General>();
            this.manageContent = base.GetComponent<ManageContent>();
            this.manageMatch = base.GetComponent<ManageMatch>();
            this.net = base.GetComponent<Net>();
            this.localizationManager = base.GetComponent<LocalizationManager>();
            this.nextPhaseTimerMax = 0.375f;
            this.Reset();
        }

        public void Reset()
        {
            this.phase = Phase.giveOrders;
        }

        private void Update()
        {
            // Nothing advances until content initialization reports done.
            if (this.manageContent.appInitializationDone <= 0)
            {
                return;
            }
            if (this.phase == Phase.placeBoughtUnits)
            {
                // The timer is checked before it is decremented, so the switch happens on the
                // Update after the timer reaches zero.
                if (this.nextPhaseTimer <= 0f)
                {
                    this.SetPhaseTo(Phase.action);
                    return;
                }
                // Game speed is clamped to 500..2000 and divided by 1000, so the timer runs at
                // half to double real time. At speed 1000 the 0.375 s delay takes 0.375 s; at 2000
                // or more it takes about 0.19 s.
                this.nextPhaseTimer -= Time.deltaTime * ((float) Mathf.Clamp(this.general.gameSpeed, 500, 2000)) / 1000f;
                // At speed 4000 and above the delay is skipped, and the next Update switches
                // phase.
                if (this.general.gameSpeed >= 4000)
                {
                    this.nextPhaseTimer = 0f;
                }
            }
        }

        /// <summary>
        /// Rebuilds waitingForStr from scratch on every call and, in the action phase only, decides
        /// whether the round is over. thingsAreFinished starts at 1, and any unfinished thing or
        /// live arrow sets it to 0.
        /// </summary>
        public void CustomUpdate()
        {
            this.waitingForStr = "";
            if (this.phase == Phase.action)
            {
                int thingsAreFinished = 1;
                foreach (Circle circle in this.manageMatch.circles)
                {
                    foreach (Thing thing in circle.things)
                    {
                        if (this.manageMatch.ThingNotNull(thing) > 0)
                        {
                            if (thing.FinishedForTheRound() <= 0)
                            {
                                thingsAreFinished = 0;

                                // Appends a block of localized diagnostics for the unfinished
                                // thing: movement state, air height, retries, target, pending
                                // orders and shooting state.
                                this.waitingForStr += this.localizationManager.RTags2(this.localizationManager.dictionary["other_waiting_for_creature"], thing.player.name, thing.thingType.name) + "\n";
                                if (thing.movement.MovementIsFinished() <= 0)
                                {
                                    this.waitingForStr += this.localizationManager.dictionary["other_movement_not_finished"] + "\n";
                                    if (thing.movement.airY > 0f)
                                    {
                                        this.waitingForStr +=  this.localizationManager.dictionary["other_in_air"] + ": " + thing.movement.airY + "\n";
                                    }
                                    this.waitingForStr += this.localizationManager.dictionary["other_movement_retries"] + ": " + thing.movement.retries + "\n";
                                    if (thing.movement.targetPos != null)
                                    {
                                        // When the target has not been reached, both positions are
                                        // shown divided by 1000.
                                        if ((thing.movement.targetPos.x == thing.currentPos.x) && (thing.movement.targetPos.y == thing.currentPos.y))
                                        {
                                            this.waitingForStr += this.localizationManager.dictionary["other_target_reached"] + "\n";
                                        }
                                        else
                                        {
                                            this.waitingForStr += this.localizationManager.dictionary["other_target_not_reached"] + ": " + (thing.currentPos.x / 1000) + "; " + (thing.currentPos.y / 1000) + " => " + (thing.movement.targetPos.x / 1000) + "; " + (thing.movement.targetPos.y / 1000) + "\n";
                                        }
                                    }
                                    else
                                    {
                                        this.waitingForStr += this.localizationManager.dictionary["other_target_undefined"] + "\n";
                                    }
                                }
                                else
                                {
                                    this.waitingForStr += this.localizationManager.dictionary["other_movement_finished"] + "\n";
                                }

                                if (thing.thingOrders.ordersToApply.Count > 0)
                                {
                                    this.waitingForStr += this.localizationManager.dictionary["other_orders_to_apply"] + ": " + thing.thingOrders.ordersToApply.Count + "\n";
                                }

                                // Each break here leaves this circle's things loop, so only the
                                // first unfinished thing per circle is described; the flag is
                                // already 0 by then.
                                if (thing.shooting.ShootingIsFinished() > 0)
                                {
                                    break;
                                }
                                this.waitingForStr += this.localizationManager.dictionary["other_shooting_not_finished"] + "\n";
                                if (thing.shooting.retries > 0)
                                {
                                    this.waitingForStr += this.localizationManager.dictionary["other_shooting_retries"] + ": " + thing.shooting.retries + "\n";
                                }
                                if (thing.shooting.appliedAbility == null)
                                {
                                    break;
                                }
                                this.waitingForStr += this.localizationManager.dictionary["other_shooting_applied_ability"] + ": " + thing.shooting.appliedAbility.technicalName + "\n";
                                break;
                            }
                        }
                    }
                    // Runs inside the circle loop, once per circle. The first arrow that passes
                    // ArrowNotNull keeps the phase open and is reported.
                    foreach (Arrow arrow in this.manageMatch.arrows)
                    {
                        if (this.manageMatch.ArrowNotNull(arrow) > 0)
                        {
                            thingsAreFinished = 0;
                            this.waitingForStr += this.localizationManager.RTags2(this.localizationManager.dictionary["other_waiting_for_ability"], arrow.player.name, arrow.ability.name)+"\n";
                            break;
                        }
                    }
                }
                // EndOfActionPhase runs before the switch back to giveOrders.
                if (thingsAreFinished > 0)
                {
                    this.manageMatch.EndOfActionPhase();
                    this.SetPhaseTo(Phase.giveOrders);
                }
            }
        }

        /// <summary>
        /// Does nothing when the phase is unchanged, so repeated calls do not restart the timer or
        /// the net accumulated time.
        /// </summary>
        public void SetPhaseTo(Phase newPhase)
        {
            if (this.phase != newPhase)
            {
               
                this.nextPhaseTimer = this.nextPhaseTimerMax;
                this.phase = newPhase;
                this.net.ResetAccumulatedTime();
                if (this.phase == Phase.giveOrders)
                {
                    // Entering giveOrders clears the last selected thing of the tile map manager.
                    this.general.tileMapManager.ResetLastSelectedThing();
                }
                if (this.phaseText)
                {
                    string text = "";
                    switch (this.phase)
                    {
                        case Phase.giveOrders: 
                            text = this.localizationManager.dictionary["phase_give_orders"];
                            break;
                        case Phase.waitForOthers:
                            text = this.localizationManager.dictionary["phase_wait_for_others"];
                            break;
                        // placeBoughtUnits shares the action label, in line with
                        // IsActionPhaseOrSubSet, which counts it as part of action.
                        case Phase.placeBoughtUnits: 
                        case Phase.action:
                            text = this.localizationManager.dictionary["phase_action"];
                            break;
                        default:
                            text = "-";
                            break;
                    }
                    this.phaseText.text = text;
                }
            }
        }

        /// <summary>
        /// Returns 1 when every non-null battle thing of p has finished the round, including when p
        /// has no things, and 0 otherwise. The loop does not stop early.
        /// </summary>
        public int PlayersThingsAreFinished(Player p)
        {
            int result = 1;
            using (System.Collections.Generic.List<Thing>.Enumerator enumerator = p.thingsBattle.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Thing thing = enumerator.Current;
                    if (this.manageMatch.ThingNotNull(thing) > 0 && thing.FinishedForTheRound() <= 0)
                    {
                        result = 0;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// placeBoughtUnits counts as action here.
        /// </summary>
        public int IsActionPhaseOrSubSet()
        {
            int result;
            if (this.phase == Phase.action || this.phase == Phase.placeBoughtUnits)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
            return result;
        }
    }
