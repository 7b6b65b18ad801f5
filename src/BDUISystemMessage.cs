/*
 * Shows battle system messages in two ways. SetSystemMessage and SetCleanMessage set or clear a
 * fixed text line. SetSystemMessagePop spawns a floating DamageNumber with a sound effect. Pops
 * are rate-limited by poplimit, which LimitWait sets back after a delay. Colour and size come from
 * GetTextFont, and positions come from master variables that Awake reads from GameManager, so
 * GameManager must already exist.
 */
using System.Collections;
using System.Collections.Generic;
using DamageNumbersPro;
using TMPro;
using UnityEngine;

public class BDUISystemMessage : SingletonMonoBehaviour<BDUISystemMessage>
{
	[SerializeField] GameObject _textSystemMessage;
	TextMeshProUGUI _textSystemMessageGUI;
	
	SYS.SystemVariableMaster _systemVariableMaster;
	SYS.BDUISystemMessageVariable _masterVariable;

	public DamageNumber TextPrefab;
	private void Awake()
	{		
		_systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
		_masterVariable = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBDUI.BDUISystemMessage;
		_textSystemMessageGUI = _textSystemMessage.GetComponent<TextMeshProUGUI>();
	}
	
	public void SetCleanMessage()
	{
		_textSystemMessageGUI.text = "";
	}

	public void SetSystemMessage(string msg, COMDATA.ETEXTTYPE eTEXTTYPE)
	{
		Color col  = Color.black;
		float fontsize = 0;
		// The text is moved back to the master position on every call before being styled.
		_textSystemMessage.transform.localPosition = _masterVariable.MessagePos;
		GetTextFont(eTEXTTYPE, ref col, ref fontsize);
		_textSystemMessageGUI.color = col;
		_textSystemMessageGUI.fontSize = fontsize;
		_textSystemMessageGUI.text = msg;		
	}

	/// <summary>
	/// True while a pop may be shown; it is cleared by each accepted pop and set again by
	/// LimitWait.
	/// </summary>
	bool poplimit = true;

	public void SetSystemMessagePop(string msg, COMDATA.ETEXTTYPE eTEXTTYPE, float wait = 2.0f , Vector3? adjustpos = null)
	{		
		Color col = Color.black;
		float fontsize = 0;
		
		// Calls made during the wait are dropped, not queued. For example, with wait 2, a second
		// pop 1 second after the first is ignored.
		if(poplimit)
		{
			poplimit = false;
			_textSystemMessage.transform.localPosition = _masterVariable.MessagePos;
			GetTextFont(eTEXTTYPE, ref col, ref fontsize);			
			TextPrefab.SetColor(col);
			 
			// The pop is placed at the message text's world position plus WarnMessageOffsetPos,
			// then shifted by adjustpos when one is given.
			Vector3 _ofpos = new Vector3(_textSystemMessage.transform.position.x + _masterVariable.WarnMessageOffsetPos.x, _textSystemMessage.transform.position.y + _masterVariable.WarnMessageOffsetPos.y);
			
			if(adjustpos != null)
			{
				_ofpos += (Vector3)adjustpos;						
			}		

			TextPrefab.SetFontMaterial(SingletonMonoBehaviour<CALBETEC.FontManager>.Ins.currentMainFont);
			TextPrefab.Spawn(_ofpos, msg);
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.MAGIC_CANCEL, true);
			StartCoroutine(LimitWait(wait));
		}
	}

	private IEnumerator LimitWait(float wait)
	{
		yield return new WaitForSeconds(wait);
		poplimit = true;
	}


	void GetTextFont(COMDATA.ETEXTTYPE tEXTTYPE, ref Color color, ref float size)
	{
		// Only NOMAL and WARNING are mapped; any other type keeps the caller's defaults of black
		// and size 0.
		switch(tEXTTYPE)
		{
			case COMDATA.ETEXTTYPE.NOMAL:						
				color = _systemVariableMaster.SystemColor.SystemColorTextDefult;
				size = _masterVariable.textSizeNomal;
			break;

			case COMDATA.ETEXTTYPE.WARNING:						
				color = _systemVariableMaster.SystemColor.SystemColoerWarning;
				size = _masterVariable.textSizeWarning;
			break;
		}
	}

}
