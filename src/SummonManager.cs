/*
 * Shows one summoned creature for a magic. Init picks the sprite and vertical offset for the magic
 * ID from the inspector list and orders the sprites below the given sorting order. It then starts
 * a coroutine that reveals the effect, summon and shadow after a delay set by the index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using COMDATA;
using MAGIC;
using UnityEngine;
using UnityEngine.Serialization;

public class SummonManager : MonoBehaviour
{
    [SerializeField]
    private GameObject objSummon;
    [SerializeField]
    private GameObject objShadow;
    [SerializeField]
    private GameObject objFx;

    [SerializeField]
    List<MagicSummonSprite> magicSummonSprites;
    [Serializable]
    private class MagicSummonSprite
    {
        [SerializeField]
        public EMAGICID MAGICID;
        [SerializeField]
        public Sprite SUMMON;
        [SerializeField]
        public float AdjustY;
    }

    public void Init(EMAGICID eMAGICID, int i, int order)
    {
        // The list must have an entry for the magic ID; AdjustY is added to the current y.
        MagicSummonSprite tagetMagicData = magicSummonSprites.Find(m => m.MAGICID == eMAGICID);

        objSummon.GetComponent<SpriteRenderer>().sprite = tagetMagicData.SUMMON;
        objSummon.transform.localPosition = new Vector3(objSummon.transform.localPosition.x, objSummon.transform.localPosition.y + tagetMagicData.AdjustY);

        //ホワイトムーンは影はないのでずらしとく
        if(eMAGICID == EMAGICID.MG_Whitemoon)
        {
            objShadow.transform.localPosition = new Vector3(5f, -30f);
        }

        // Order 10 puts the summon at 9 and the shadow at 8, behind it.
        objSummon.GetComponent<SpriteRenderer>().sortingOrder = order - 1;
        objShadow.GetComponent<SpriteRenderer>().sortingOrder = order - 2;

        StartCoroutine(PlaySummon(i));

    }


    private IEnumerator PlaySummon(int i)
    {
        // Index 3 waits 0.6 s before the effect, and the summon appears 0.2 s later, at 0.8 s.
        float wait = 0.2f * i;
        yield return new WaitForSeconds(wait);
        objFx.SetActive(true);
        objFx.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(0.2f);
        objSummon.SetActive(true);
        objShadow.SetActive(true);
        objShadow.GetComponent<SpriteRenderer>().enabled= true;
    }
}
