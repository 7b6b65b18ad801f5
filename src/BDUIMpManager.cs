/*
 * Builds a fixed row of 20 MP icons under this object and drives them for the status panel that
 * calls it. UpdateMp shows the first mp icons. SetPlannedMp greys the icons a cost would use and
 * can spawn a use effect on each one. ClearPlannedMpost restores their colour, and SetUiShiny
 * plays or stops a shine on the visible icons.
 */
using System.Collections.Generic;
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.UI;

public class BDUIMpManager : MonoBehaviour
{			
	[SerializeField] GameObject _uiMpIconPrefab;
	[SerializeField] GameObject _fxMpUse;
	List<GameObject> _uiMpIcon = new List<GameObject>();
	void Awake()	
	{		
		// Icons are created hidden, parented here and set to scale 1, so later calls only toggle
		// Image.enabled and the row never grows past 20.
		for (int i=0; i < 20; i++)
		{			
			_uiMpIcon.Add(Instantiate(_uiMpIconPrefab) as GameObject);
			_uiMpIcon[i].transform.SetParent(gameObject.transform);
			_uiMpIcon[i].GetComponent<Image>().enabled = false;
			_uiMpIcon[i].transform.localScale = new Vector3(1f, 1f);
		}
	}

	public void UpdateMp(int mp)
	{
		var i = 0;
		foreach(var ui in _uiMpIcon)
		{
			// Example: mp 3 shows icons 0 to 2 and hides 3 to 19; mp 0 or less hides every icon,
			// and mp over 20 shows all 20.
			if(i < mp)
			{
				ui.GetComponent<Image>().enabled = true;
				
			}
			else			
			{
				ui.GetComponent<Image>().enabled = false;
			}
			i++;
		}
	}

	public void SetUiShiny(bool enable)
	{
		foreach(var ui in _uiMpIcon)
		{
			if(ui.GetComponent<Image>().enabled)
			{
				// Returns at the first visible icon that has no UIShiny, so icons after it keep
				// their current shine state.
				if(ui.GetComponent<UIShiny>() == null)
				{
					return;
				}
				else if(enable)
				{
					ui.GetComponent<UIShiny>().duration = 1.0f;
					ui.GetComponent<UIShiny>().loop = true;
					ui.GetComponent<UIShiny>().loopDelay = 1.0f;
					ui.GetComponent<UIShiny>().Play(true);
				}
				else
				{
					ui.GetComponent<UIShiny>().Stop(true);
				}
			}			
		}
	}
	public void SetPlannedMp(int currentMp, int mpcost, bool select = false)
	{
		// Colours from any earlier plan are reset first, so only the current cost stays greyed.
		ClearPlannedMpost();
		var i = 1;
		foreach(var ui in _uiMpIcon)
		{
			// i counts from 1, so icon i-1 is greyed when currentMp - mpcost < i <= currentMp; for
			// example, currentMp 5 and mpcost 2 grey icons 3 and 4, the top two of the five shown.
			if(i > (currentMp - mpcost) && currentMp >= i)
			{
				ui.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 0.7f);
				if(select)
				{
					var fx = Instantiate(_fxMpUse);
					fx.transform.SetParent(ui.transform);
					fx.transform.localPosition = Vector3.zero;
					fx.GetComponent<ParticleSystem>().Play();
				}
			}
			i++;
		}
	}
	
	public void ClearPlannedMpost()
	{
		foreach(var ui in _uiMpIcon)
		{
			ui.GetComponent<Image>().color = new Color(1, 1, 1);
		}
	}
}
