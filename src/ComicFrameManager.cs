/*
 * Shows or hides the frame's logo object on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComicFrameManager : MonoBehaviour
{

	[SerializeField]
	GameObject _logo;

	public void EnableLogo(bool enable)
    {
		_logo.SetActive(enable);
    }
			
}
