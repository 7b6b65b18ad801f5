/*
 * Sets the alpha of the panel Image and keeps its red, green and blue values unchanged.
 */
using DBOARD;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using COMDATA;

public class TutorialMaskManager : MonoBehaviour
{
	[SerializeField] private GameObject _Panel;




	public void SetColor(float alpha)
	{
		_Panel.GetComponent<Image>().color = new Color(_Panel.GetComponent<Image>().color.r, _Panel.GetComponent<Image>().color.g, _Panel.GetComponent<Image>().color.b, alpha);

	}
}
