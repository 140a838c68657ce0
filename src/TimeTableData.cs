/*
 * Holds one Action and flags for morning, day, evening and night.
 */
using UnityEngine;

[System.Serializable]
public class TimeTableData
{
    public Action action;
    public bool morning;
    public bool day;
    public bool evening;
    public bool night;
}
