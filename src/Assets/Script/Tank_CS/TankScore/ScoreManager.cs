/*
 * Keeps a running score as a "number|" string; addScore parses the parts before '|', so "5|" plus
 * "3|" stores "8|" and returns 8.
 */
using UnityEngine;

public class ScoreManager 
{
    private string score = "0|";
    public string getScore()
    {
        return score.Split('|')[0];

    }
    public int addScore(string s)
    {
        int sums = int.Parse(score.Split('|')[0]);
        sums = sums + int.Parse(s.Split('|')[0]);
        score = sums + "|";

        return sums;
    }

}
