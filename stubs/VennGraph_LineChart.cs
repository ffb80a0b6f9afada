// Stand-in for the line chart of a third-party Unity graphing asset that cannot be had here: it
// keeps the titles, the points and the unit it is given, for the player's screen to show.
using UnityEngine;

public class VennGraph_LineChart : MonoBehaviour
{
    public string xTitle, yTitle, unit;
    public string[] xValues = new string[0];
    public float[] yValues = new float[0];

    public void SetAxisTitlesAndBounds(string xTitle, string yTitle)
    {
        this.xTitle = xTitle;
        this.yTitle = yTitle;
    }

    public void SetUpGraphViaValues(string[] xValues, float[] yValues, string unit)
    {
        this.xValues = xValues;
        this.yValues = yValues;
        this.unit = unit;
    }
}
