/*
 * Offers parameterless methods that either activate and play one of three serialized particle
 * effects or play one fixed sound effect through the AudioManager singleton. None of them keeps
 * any state of its own.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;

public class AnimationManager : MonoBehaviour
{
    /// <summary>
    /// Each FX object must carry a ParticleSystem on the object itself, because the play methods
    /// fetch the component from it directly.
    /// </summary>
    [SerializeField]
    private GameObject FX_1;
    [SerializeField]
    private GameObject FX_2;
    [SerializeField]
    private GameObject FX_3;

    /// <summary>
    /// The object is activated before Play, since a particle system on an inactive GameObject does
    /// not play.
    /// </summary>
    public void PlayFX_1()
    {
        FX_1.SetActive(true);
        FX_1.GetComponent<ParticleSystem>().Play();
    }
    public void PlayFX_2()
    {
        FX_2.SetActive(true);
        FX_2.GetComponent<ParticleSystem>().Play();
    }

    public void PlayFX_3()
    {
        FX_3.SetActive(true);
        FX_3.GetComponent<ParticleSystem>().Play();
    }

    public void PlaySE_Landing()
    {
        // The single-argument PlaySE calls use AudioManager's default for its second parameter,
        // unlike the two-argument calls made elsewhere.
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_landing);
    }

    public void PlaySE_Step()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_step);
    }

    public void PlaySE_Back()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_back);
    }
    public void PlaySE_HeavyLanding()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_boss_landing);
    }
    public void PlaySE_Metal()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_body_metal);
    }
    public void PlaySE_Hard()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_body_hard);
    }
    public void PlaySE_Twinkl()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_twinkl);
    }
    public void PlaySE_Dash()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_dash);
    }
    public void PlaySE_ZoomIn()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_adv_zoomin);
    }
    public void PlaySE_ZoomOut()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_adv_zoomout);
    }

    public void PlaySE_ChargeFire_M()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_charge_fire_m);
    }
    public void PlaySE_ChargeIce_M()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_charge_ice_m);
    }
    public void PlaySE_Thunder_L()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_thunder_l);
    }
}
