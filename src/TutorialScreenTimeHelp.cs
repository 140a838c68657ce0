/*
 * Tutorial screen with no behaviour beyond its TutorialScreen base.
 */
using UnityEngine;

public class TutorialScreenTimeHelp : TutorialScreen {
}
