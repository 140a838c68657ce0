/*
 * A serializable record of a quest name and a character name.
 */
using System;

[Serializable]
public class Quest
{
    public string name;
    public string char_name;
}
