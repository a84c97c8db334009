/*
 * Builds the ten quest giver types into the questGiverTypes list of the ManageContent component on
 * the same object. Define creates types with ids 0 to 9 and then configures them by list position.
 * Each type gets six alternative names, plus a race and thing type picked by index, a terrain and
 * sometimes a market grid size, army or violence weight. PostProcess then attaches portraits by
 * id, reports missing data and fills empty power lists. The code needs races with at least 3
 * entries, thingTypes with at least 42 entries and powerTypes to be filled before Define runs. The
 * questGiverTypes list must also start empty, because the configuration below addresses entries 0
 * to 9.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DefineQuestGiverTypes:MonoBehaviour{
    /// <summary>
    /// Small portraits indexed by QuestGiverType.id, so entry i goes to type i; fewer than ten
    /// entries leaves the later types without a sprite.
    /// </summary>
    public List<Sprite> portraits=new List<Sprite>();
    /// <summary>
    /// Large portraits, matched to types by id in the same way as portraits.
    /// </summary>
    public List<Sprite> portraitsLarge=new List<Sprite>();
    /// <summary>
    /// Cached by Define and read by PostProcess, so PostProcess only works after Define has set it.
    /// </summary>
    ManageContent mg;

    public void Define(){
        mg=GetComponent<ManageContent>();
        // Appends ten types with ids 0 to 9; these ids equal list positions only because the list
        // is expected to be empty here.
        for(int i=0;i<10;i++){
            mg.questGiverTypes.Add(new QuestGiverType(i));
        }
        // q starts at 0 and is incremented before each later block, so the blocks must keep this
        // order to stay matched with the ids noted at the end of each line.
        int q=0;
        QuestGiverType pumpkin=mg.questGiverTypes[q];//0
        pumpkin.technicalName="Pux the Pumpkin Bishop";
        // AddQGName numbers names by the current count, so these six names get ids 0 to 5 in call
        // order.
        pumpkin.AddQGName("Pux the Pumpkin Bishop","Pux","Muddy Madlands","Lord of vegetables and bender of sprout.");
        pumpkin.AddQGName("Nishman the Natural","Nishman","Swampy Sector","Nutrition expert and salad summoner.");
        pumpkin.AddQGName("Larry the Plump","Larry","Dark Soil Citadel","Feared follower of fantastic feasts.");
        pumpkin.AddQGName("Snurg the Slurpy","Snurg","Dirtville","The great therapist for troubled orange heads.");
        pumpkin.AddQGName("Plumpy the Round","Plumpy","Downhill Villa","Counter balance to the mainstream oval punpkins.");
        pumpkin.AddQGName("Ligmund the Loved","Ligmund","Greener Grasslands","Top candidate for next president of pumpkins.");
        // Index 2 of races and index 41 of thingTypes; the thing type index is the largest used in
        // Define.
        pumpkin.race=mg.races[2];
        pumpkin.thingType=mg.thingTypes[41];
        // Only this type and the undead type set bigArmies to 10; the other types keep the default
        // 0.
        pumpkin.bigArmies=10;
        pumpkin.terrainID=TerrainID.village;
        // Overrides the constructor's default grid of 2 columns by 5 rows with 4 columns by 2
        // rows, giving 8 market slots.
        pumpkin.marketColumns=4;
        pumpkin.marketRows=2;

        q++;
        QuestGiverType orc=mg.questGiverTypes[q];//1
        orc.technicalName="Drakka the Doomer";
        orc.AddQGName("Drakka the Doomer","Drakka","Kruxtor","Likes destruction but can't motivate himself to conquer the world.");
        orc.AddQGName("Raggn","Raggn","Cave","What he lacks in verbal skills he makes up for in threats.");
        orc.AddQGName("Boulgart the Second","Boulgart","Noble Dirt-Lands","Named after a fictional orc demigod who punched the sun.");
        orc.AddQGName("Destroyer of Others","Destroyer","Western Horde","Bob had the ill luck of having illegally long family name by Orc laws.");
        orc.AddQGName("Scared Sammy","Sammy","Corner Cave","Sammy realized one day that he is destined to bring destruction and it terrified him.");
        orc.AddQGName("Ardon the Ascended","Ardon","Library of Axes","Ardon is too smart to be an orc so he became a librarian.");
        orc.race=mg.races[1];
        orc.thingType=mg.thingTypes[30];
        // The orc is the only type given a violence weight, set to 10; all others leave it at 0.
        orc.violence=10;
        orc.terrainID=TerrainID.desert;
        orc.marketColumns=4;
        // One row of four columns, giving 4 slots, the smallest market in this set.
        orc.marketRows=1;
        
        q++;
        QuestGiverType elf=mg.questGiverTypes[q];//2
        elf.technicalName="Vivian the Wise";
        elf.AddQGName("Vivian the Wise","Vivian","Lovelands","Likes peace almost as much as magic.");
        elf.AddQGName("Daisy the Crazy","Daisy","Alternative Plains","Recently broke up with your imaginary friend.");
        elf.AddQGName("Sinthia Goldberry","Sinthia","Excuisite Chambers","Was bullied in the Wizard Academy for being too beautiful.");
        elf.AddQGName("Rosetta Rageless","Rosetta","Monastery","After realizing that she's incapable of violence, she rage quitted the war.");
        elf.AddQGName("Ursula the Unmelting","Ursula","Bewitched Wagonfort","In her childhood she survived many witch trials by not burning.");
        elf.AddQGName("Cathy the Constructive","Cathy","Prosperous Pit","Not much of a healer but a great engineer of holy structures.");
        // No market size is set for this type, so it keeps the constructor's 5 rows by 2 columns.
        elf.race=mg.races[2];
        elf.thingType=mg.thingTypes[4];
        elf.terrainID=TerrainID.village;

        q++;
        QuestGiverType undead=mg.questGiverTypes[q];//3
        undead.technicalName="Milus the Taken";
        undead.AddQGName("Milus the Taken","Milus","Death Gate","Enjoys the shade but can take the spotlight.");
        undead.AddQGName("Cardine the Eternal","Cardine","Temple of Never","Borrows life energy from the future to postpone the end of his career.");
        undead.AddQGName("Reginald the Reliable","Reginald","Twisty Straights","Is not like all the others.");
        undead.AddQGName("Sir Sinister","Sir Sinister","Vortex of Blades","Wants to consume all life but is full for now.");
        undead.AddQGName("Harold from Hell","Harold","Bony Park","Having failed the exams for necromancy school, he opted for zombie maintenance.");
        undead.AddQGName("Sandro the Siphoner","Sandro","Holy Lands","Increases efficiency of life energy markets by providing volatility.");
        // Like the elf, this type keeps the default 5 by 2 market grid.
        undead.race=mg.races[2];
        undead.thingType=mg.thingTypes[25];
        undead.bigArmies=10;
        undead.terrainID=TerrainID.cave;

        q++;
        QuestGiverType ice=mg.questGiverTypes[q];//4
        ice.technicalName="Iris the Immutable";
        ice.AddQGName("Iris the Immutable","Iris","Norway","Cold but in a friendly kind of way.");
        ice.AddQGName("Sanna Snowflake","Sanna","Reindeeria","Frozen in time, slowly melting by your presence.");
        ice.AddQGName("Agneta the Unnamable","Agneta","Ice Canyon","Was born as one with the unnamable but is called Agneta for practical reasons.");
        ice.AddQGName("Farry the Frozen","Farry","Ice Citadel","Is currently in a lawsuit with the unnamed relative who took all the profits.");
        ice.AddQGName("Angela the Accepted","Angela","Shard Hut","Warm blooded wizards generally stay away from ice mages but angela was somehow accepted.");
        ice.AddQGName("Sandra the Shiny","Sandra","Glittering Gates","Half snowman, half wizard, a true ice mage by blood.");
        ice.race=mg.races[2];
        ice.thingType=mg.thingTypes[7];
        ice.terrainID=TerrainID.desert;
        // A single column of 6 rows, also used for the giant and the snake.
        ice.marketColumns=1;
        ice.marketRows=6;

        q++;
        QuestGiverType giant=mg.questGiverTypes[q];//5
        giant.technicalName="Kolgmath the King-Melter";
        giant.AddQGName("Kolgmath the King-Melter","Kolgmath","Ashragon Chasm","Passionate pyromaniac and human gourmet expert.");
        giant.AddQGName("Jengmar the Just","Jengmar","Diluted Doomlands","A refugee of civil war that ravaged the new section of hell.");
        giant.AddQGName("Blazar the Blazed","Brazar","Furnace of Faith","His flames burned a hole to another universe.");
        giant.AddQGName("Immo the Infused","Immo","Flame Fountain","Unlikely survivor from the nearby exploded star.");
        giant.AddQGName("Dace the Diffuser","Dace","Cleaving Caves","Sacrifices himself but not before others.");
        giant.AddQGName("Sirdon the Systematic","Sirdon","Central Towers","If evil was a place, Sirdon would be the minister of accounting there.");
        giant.race=mg.races[1];
        giant.thingType=mg.thingTypes[24];
        giant.terrainID=TerrainID.cave;
        giant.marketColumns=1;
        giant.marketRows=6;
        
        q++;
	QuestGiverType firewitch=mg.questGiverTypes[q];//6
	firewitch.technicalName="Fire Witch";
        firewitch.AddQGName("Barbara the Burning","Barbara","Dark Tales","Rumors say that she was accused of not being a witch once.");
        firewitch.AddQGName("Flaming Freya","Freya","Melting Caves","Has a destructive personality but found her place in mining operations.");
	firewitch.AddQGName("Lara the Lover","Lara","Temple of Boom","Since she became the fire maintainer in the temple there have been many accidents.");
	firewitch.AddQGName("Dina the Dissolver","Dina","Magma Tubes","Need somehing or someone to dissapear? Dina will help you gladly, almost too gladly.");
	firewitch.AddQGName("Wendy the Witch","Wendy","Burning Piles","Wendy has a burning desire to watch things burn and it has become bit of a problem.");
	firewitch.AddQGName("Casey the Cold","Casey","The Capital","She is very stable but it might be because nobody has angered her ever.");
        firewitch.race=mg.races[2];
        firewitch.thingType=mg.thingTypes[13];
        firewitch.terrainID=TerrainID.cave;
        // Two columns by four rows gives 8 slots, the same count as 4 by 2.
        firewitch.marketColumns=2;
        firewitch.marketRows=4;

        q++;
	QuestGiverType archer=mg.questGiverTypes[q];//7
	archer.technicalName="Archer";
	archer.AddQGName("Lucy the Lucker","Lucy","Applebury","She once shot an apple and found a person standing under it.");
	archer.AddQGName("Roberta the Robust","Roberta","Iron Veils","Her father raised her to be a reliable warrior and she has accepted that faith.");
	archer.AddQGName("Millie the Muncher","Millie","Oval Gardens","She is more interested in eating fruit than shooting them but can do both very effectively.");
	archer.AddQGName("Donna the Daring","Donna","Crispy Peaks","Her method is to climb the highest peak and let the arrow fall on the target.");
	archer.AddQGName("Susan the Single","Susan","Medalion Bay","After arriving in the Bay, she immediately decided to become freelance assassin.");
	archer.AddQGName("Gerda the Goner","Gerda","Unknown Lands","She's been travelling the lands and is unlikely to stop here for long.");
        archer.race=mg.races[0];
        archer.thingType=mg.thingTypes[5];
        archer.terrainID=TerrainID.village;
        archer.marketColumns=4;
        archer.marketRows=2;
        
        q++;
	QuestGiverType sandwitch=mg.questGiverTypes[q];//8
	sandwitch.technicalName="Sand Witch";
	sandwitch.AddQGName("Wendor The Whisperer","Wendor","Unknown Dunes","Only thing that is known about Wendor is that he remains deliberately mysterious.");
	sandwitch.AddQGName("Shandor the Seamless","Shandor","Etheral Plains","Moving like a shadow but crushing like a lightning bolt, Shandor is both intangible and terrifing.");
	sandwitch.AddQGName("Gordo the Grower","Gordo","Bottomless Canyon","Gordo has been hunting ghosts in these deserts for longer than anyone can remember.");
	sandwitch.AddQGName("Cale the Cactus Caller","Cale","Forest of Thorns","Spirits of cacti have sent Cale to represent them in this human form.");
	sandwitch.AddQGName("Bean the Blaster","Bean","Unstable Deserts","End of many desert travelers, Bean is master of starts blasting first and asks questions later.");
	sandwitch.AddQGName("Blake the Buried","Blake","Shaky Pillars","Born from the union of desert snake and night spirit, he is destined to hunt unseen powers.");
        sandwitch.race=mg.races[1];
        sandwitch.thingType=mg.thingTypes[17];
        sandwitch.terrainID=TerrainID.desert;
        // Three by three gives 9 slots.
        sandwitch.marketColumns=3;
        sandwitch.marketRows=3;
        
        q++;
	QuestGiverType snake=mg.questGiverTypes[q];//9
	snake.technicalName="Snake";
	snake.AddQGName("Woldmar the Wiggler","Woldmar","Twisting Trails","Woldmar is the oldest among snake kings and nobody but himself can know how old he really is.");
	snake.AddQGName("Sneco the Swallower","Sneco","Gargantuan Tunnels","Sneco is famous for having swallowed a herd of elephants once and his stomach seems to be still full.");
	snake.AddQGName("Carl the Consumer","Carl","One Way Caves","Having crushed an entire village with it's body, Carl proceeded to enjoy his picnic.");
	snake.AddQGName("Norman the Numerous","Norman","Lake of Bones","Bit of a social butterfly among giant snakes, Norman has allies everywhere.");
	snake.AddQGName("Teethful Timothy","Timothy","Fruited Figs","Timothy grew unusually large teeth for a snake and it became almost impossible to swallow prey.");
	snake.AddQGName("Dace the Dormant","Dace","Indescribable Depths","He is said to lurk in depths of caves and wait for food, sleeping sometimes for years.");
        snake.race=mg.races[2];
        snake.thingType=mg.thingTypes[19];
        snake.terrainID=TerrainID.desert;
        snake.marketColumns=1;
        snake.marketRows=6;
        
        // Runs only after all ten types are configured, because it checks thingType and fills
        // power lists on the finished entries.
        PostProcess();
    }
    
    /// <summary>
    /// Uses each type's id as an index into both portrait lists and logs an error for each gap
    /// without stopping the loop.
    /// </summary>
    void PostProcess(){
        foreach(QuestGiverType q in mg.questGiverTypes){
            // A missing portrait leaves sprite null and only logs, so the type is still kept and
            // used.
            if(q.id<portraits.Count){
                q.sprite=portraits[q.id];
            }else{
                Debug.LogError("QuestGiverType portrait missing in portraits, q.id: "+q.id);
            }
            if(q.id<portraitsLarge.Count){
                q.spriteLarge=portraitsLarge[q.id];
            }else{
                Debug.LogError("QuestGiverType portraitLarge missing in portraits, q.id: "+q.id);
            }
            // Reports a type whose thingType stayed null; nothing here replaces it.
            if(q.thingType==null){
                Debug.LogError(q.technicalName+" thingtype null");
            }
            // Only types with no powers are filled; Define assigns none, so each of the ten types
            // receives every power type whose notUsed is 0 or less, in the order of mg.powerTypes.
            if(q.powerTypes.Count<=0){
                foreach(PowerType p in mg.powerTypes){
                    if(p.notUsed<=0){
                        q.powerTypes.Add(p);
                    }               
                }
            }
        }
    }
}
