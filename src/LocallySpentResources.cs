/*
 * Holds a list of integer resource amounts, starting empty.
 */
using System.Collections.Generic;

public class LocallySpentResources {

    public List<int> locallySpentResources = new List<int>();
}
