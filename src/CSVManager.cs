using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class CSVManager : MonoBehaviour
{
    private List<string> strings = new List<string>();

    public List<string> ReadLines(string filePath)
    {
        List<string> res = new List<string>();//Setup reader

        string line;

        StreamReader r = new StreamReader(filePath);//Read line by line and add to list
        while ((line = r.ReadLine()) != null)
        {
            res.Add(line);
        }

        r.Close();//Close reader to free resources

        return res;
    }

    /// <summary>
    /// A field that starts with a quote and has no closing quote is joined with the following fields up to the next one
    /// containing a quote, which leave the array, and then every quote is removed.
    /// </summary>
    public string[] SplitLine(string str)//Splits a line into its comma separated values
    {
        char[] charSeparator = new char[] { ',' };// and store it in an array with ',' sign as separator
        string[] sArr = str.Split(charSeparator, System.StringSplitOptions.None);//Split each string in an array with the ',' sign as a separator

        for (int i = 0; i < sArr.Length; i++)//Add the commas back for line items with multiple properties
        {
            // The first field is never joined, even when it starts with a quote.
            if (i > 0 && sArr[i].Length > 0 && sArr[i].Substring(0, 1) == "\"" && sArr[i].IndexOf("\"", 1) == -1)//Check only elements that starts with \" till the array ends
            {
                int y = i + 1;
                for (; y < sArr.Length; y++)
                {
                    sArr[i] += "," + sArr[y];//Add comma and consecutive value(s) to index with start value
                    if (sArr[y].IndexOf("\"") != -1)
                        break;
                }
                // The joined pieces leave the array, so the fields after them keep their positions.
                sArr = sArr.Take(i + 1).Concat(sArr.Skip(y + 1)).ToArray();
            }
        }

        for (int i = 0; i < sArr.Length; i++)//Apply string replacement after comma split below and correct array values                 
            sArr[i] = sArr[i].Replace("\"", string.Empty);

        return sArr;
    }

    /// <summary>
    /// Creates or overwrites the file, writing one line per string.
    /// </summary>
    public void WriteLines(string filePath, List<string> strings)
    {
        StreamWriter sw = File.CreateText(filePath);

        foreach (string s in strings)
        {
            sw.WriteLine(s);
        }
        sw.Close();
    }
}
