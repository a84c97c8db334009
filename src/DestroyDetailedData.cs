//a bag of data to use throughout the destroy castions
public class DestroyDetailedData
{
    public Player killingPlayer;
    public Thing killingThing;
    public int tcreateDeadThing;

    public DestroyDetailedData(Player killingPlayer, Thing killingThing, int tcreateDeadThing)
    {
        this.killingPlayer = killingPlayer;
        this.killingThing = killingThing;
        this.tcreateDeadThing = tcreateDeadThing;
    }
}
