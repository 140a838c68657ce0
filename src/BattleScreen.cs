/*
 * Screen type with no behavior beyond what ScreenBase gives it.
 */
using UnityEngine;

public class BattleScreen : ScreenBase {
}
