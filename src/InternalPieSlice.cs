/*
 * Plain data for one pie chart slice: label, value and color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

class InternalPieSlice {
    public string xVal;
    public float yVal;
    public Color col;
}
