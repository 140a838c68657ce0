/*
 * Holds an inspector-assigned GeneralEvent and returns it on request.
 */
using UnityEngine;

public class AdvertisementEventController : MonoBehaviour
{
	public GeneralEvent advertisementEvent;

	public GeneralEvent GetEvent()
	{
		return advertisementEvent;
	}
}
