/*
 * Copies this object's local position into b.SPOT_SHOW.POS, both on request and when its rect is
 * resized.
 */
using UnityEngine;

public class BehaviorUpdateManager : MonoBehaviour
{
	public CUT.Behavior b;
	public void SetPosUpdate()
	{
		b.SPOT_SHOW.POS = gameObject.transform.localPosition;
	}

	void OnRectTransformDimensionsChange()
	{		
		b.SPOT_SHOW.POS = gameObject.transform.localPosition;
	}

	
}
