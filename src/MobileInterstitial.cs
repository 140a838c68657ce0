/*
 * Declares an empty class with no fields, methods or base type.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class MobileInterstitial
{
}
