/*
 * Picks at most one event from randomEventList per call, after refreshing the chance of each event
 * in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObjectsExtensionMethods;

public class RandomEventController : MonoBehaviour
{
    [SerializeField]
    private int commonChance = 100;

    public List<GeneralEvent> randomEventList = new List<GeneralEvent>();

    public int Count
    {
        get
        {
            return this.randomEventList.Count;
        }
    }

    public void ModifyChanceRandomEventList()
    {
        foreach (GeneralEvent generalEvent in this.randomEventList)
        {
            generalEvent.ModifyChance();
        }
    }

    public GeneralEvent GetRandomEvent()
    {
        // Range(1, 100) yields 1 to 99, so a commonChance of 30 lets the pick go on only on a roll
        // of 30 or less.
        if ((this.commonChance < 100) && (UnityEngine.Random.Range(1, 100) > this.commonChance))
        {
            return null;
        }
        this.ModifyChanceRandomEventList();
        List<GeneralEvent> events = this.randomEventList.FindAll(x => x.chance > 0f);
        if (events.Count == 0)
        {
            return null;
        }
        events.Shuffle();
        // A chance above 100 on an event not tagged FailEvent or QuestEvent wins at once. The
        // shuffle randomizes the pick when several qualify.
        GeneralEvent sureEvent = events.Find(x => ((x.chance > 100f) && (x.tag != "FailEvent")) && (x.tag != "QuestEvent"));
        if (sureEvent != null)
        {
            return sureEvent;
        }
        // Fail events move to the end so they are tried last.
        List<GeneralEvent> failEvents = events.FindAll(x => x.tag == "FailEvent");
        if (failEvents.Count > 0)
        {
            events.RemoveAll(x => x.tag == "FailEvent");
            events.AddRange(failEvents);
        }
        // Each event gets its own roll: chance 50 is taken on a roll of 1 to 49, and the result is
        // null if every roll fails.
        return events.Find(re => re.chance > UnityEngine.Random.Range(1, 100));
    }

    public GeneralEvent GetEvent(uint index)
    {
        // An index past the end gives null instead of throwing.
        return (this.randomEventList.Count <= index) ? null : this.randomEventList[(int) index];
    }
}
