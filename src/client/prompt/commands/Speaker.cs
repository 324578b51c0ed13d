/*
 * Identifies who a prompt is attributed to, in numbered bands: 0 for none, 1 to 15 for characters,
 * 51 to 53 for tutorial and expansion intros, and 101 to 108 for unit and order unlocks.
 */
using UnityEngine;

namespace iron.client.prompt.commands
{
    public enum Speaker
    {
        None = 0,
        Cassel = 1,
        Tywin = 2,
        Tyrion = 3,
        Messenger = 4,
        Cersei = 5,
        QueenOfThornes = 6,
        Margaery = 7,
        Littlefinger = 8,
        Davos = 9,
        Salladhor = 10,
        Stannis = 11,
        JonSnow = 12,
        Asha = 13,
        Balon = 14,
        Theon = 15,
        TutorialIntroduction = 51,
        ADanceWithDragons = 52,
        AFeastForCrows = 53,
        UnlockKnight = 101,
        UnlockOrderPower = 102,
        UnlockOrderPowerStar = 103,
        UnlockOrderRaid = 104,
        UnlockOrderSupport = 105,
        UnlockShip = 106,
        UnlockSiegeEngine = 107,
        UnlockOrderDefense = 108
    }
}
