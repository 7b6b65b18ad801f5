/*
 * Configures a dungeon room panel by finding the RoomEvent whose ID matches the room type in
 * GameManager's roomEventMaster and applying that event's animator. The Event_ methods spawn the
 * event's particle prefabs as children, which stay tracked in _rfxs until StopPanelEffect destroys
 * them. Ready fires a trigger that depends on the room level, for lacrima rooms only. Init has to
 * run first, because UpdateType returns early without the stored master and the other methods use
 * the _roomEvent that Init looks up.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class DungeonPanelManager : MonoBehaviour
{
    EV.EROOMTYPE eROOMTYPE;

    GameManager _gameManager;

    EV.RoomEventMaster _roomEventMaster;

    EV.RoomEvent _roomEvent;

    [SerializeField]
    private Material _defaultMaterial;

    GameObject _room;
    
    /// <summary>
    /// Holds the effect instances spawned by ActionPanelEffect; StopPanelEffect destroys and clears
    /// them.
    /// </summary>
    List<GameObject> _rfxs = new List<GameObject>();

    public void Init(EV.EROOMTYPE eroomtype, GameManager gamemanager, GameObject room = null, RuntimeAnimatorController startac = null)
    {
        _room = room;

        _gameManager = gamemanager;
        _roomEventMaster = gamemanager.roomEventMaster;

        eROOMTYPE = eroomtype;

        // When no entry matches, or the type is NONE, the animator is left untouched.
        _roomEvent = _roomEventMaster.EVENTs.Find(rem => rem.ID == eROOMTYPE);
        if (_roomEvent == null)
        {
            return;
        }

        if (eroomtype == EV.EROOMTYPE.NONE)
        {
            return;
        }

        Animator Animator = gameObject.GetComponent<Animator>();

        // The START room ignores the event's ROOM_ANIMATOR and uses the controller passed by the
        // caller, if one is given.
        if (_roomEvent.ID == EV.EROOMTYPE.START)
        {
            if(startac != null)
            {
                Animator.runtimeAnimatorController = startac;
                // Keeps the animator's state when the panel object is disabled and enabled again.
                Animator.keepAnimatorControllerStateOnDisable = true;
            }

            return;
        }

        if (_roomEvent.ROOM_ANIMATOR != null)
        {
            Animator.runtimeAnimatorController = _roomEvent.ROOM_ANIMATOR;
            Animator.keepAnimatorControllerStateOnDisable = true;
        }
    }

    public void UpdateType(EV.EROOMTYPE eroomtype)
    {
        eROOMTYPE = eroomtype;
        // The panel is reset to its local origin and eROOMTYPE is updated even when the lookup
        // below fails, and in that case _roomEvent keeps the previous entry.
        gameObject.transform.localPosition = Vector3.zero;

        if (_roomEventMaster == null) { return; }

        if (_roomEventMaster.EVENTs.Find(rem => rem.ID == eROOMTYPE) == null) return;

        _roomEvent = _roomEventMaster.EVENTs.Find(rem => rem.ID == eROOMTYPE);

        Animator Animator = gameObject.GetComponent<Animator>();

        if (_roomEvent.ID == EV.EROOMTYPE.NONE)
        {
            return;
        }

        if (Animator != null && _roomEvent.ROOM_ANIMATOR != null)
        {
            Animator.runtimeAnimatorController = _roomEvent.ROOM_ANIMATOR;
            Animator.keepAnimatorControllerStateOnDisable = true;
            // Pending triggers from the previous type are cleared, and the sprite gets the system
            // default color.
            SingletonMonoBehaviour<UtilityManager>.Ins.ResetTriggers(Animator);
            gameObject.GetComponent<SpriteRenderer>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAlphaDefult;
        }
    }

    public void Event_Born()
    {
        if (_roomEvent == null) { return; }

        ActionPanelEffect(_roomEvent.EFFECT_BORN);
    }

    public void Event_Born_Lacrima()
    {
        Ready();
    }

    public void Event_Ready()
    {
        ActionPanelEffect(_roomEvent.EFFECT_READY);
    }

    public void Event_Stop()
    {
        ActionPanelEffect(_roomEvent.EFFECT_STOP);
    }

    public void Event_Fade()
    {

        // 音鳴らす
        switch (_roomEvent.ID)
        {
            case EV.EROOMTYPE.TUTORIAL_LACRIMA:
            case EV.EROOMTYPE.ROOM_LACRIMA:
            case EV.EROOMTYPE.LEGEND_LACRIMA:
                // Only the three lacrima room types play the pickup sound, while the fade effect
                // and the material reset apply to every type.
                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.LACRIMA_GET,false);
                break;
        }


        ActionPanelEffect(_roomEvent.EFFECT_FADE);

        // After the fade, the sprite renderer's material goes back to the default set in the
        // inspector.
        gameObject.GetComponent<SpriteRenderer>().material = _defaultMaterial;

    }

    private void ActionPanelEffect(GameObject Effect)
    {
        if (Effect == null)
        {
            return;
        }

        GameObject gameObject_Effect = Instantiate(Effect);
        // SetParent with false keeps the prefab's local values, and the position is then forced to
        // the panel's centre.
        gameObject_Effect.transform.SetParent(gameObject.transform, false);
        gameObject_Effect.transform.localPosition = new Vector3(0f, 0f);
        gameObject_Effect.GetComponent<ParticleSystem>().Play();
        _rfxs.Add(gameObject_Effect);
    }

    public void StopPanelEffect()
    {
        foreach (GameObject rfx in _rfxs)
        {
            // Entries already destroyed elsewhere compare equal to null in Unity and are skipped.
            if (rfx == null)
            {
                continue;
            }

            Destroy(rfx);
        }

        _rfxs.Clear();
    }

    public void Ready()
    {
        string readyname = "";

        // For lacrima rooms the trigger name comes from the room's level, so level 3 gives
        // "ready_3". Levels outside 1 to 5 and every other room type leave the name empty, and no
        // trigger is set.
        switch (_roomEvent.ID)
        {
            case EV.EROOMTYPE.TUTORIAL_LACRIMA:
            case EV.EROOMTYPE.ROOM_LACRIMA:
            case EV.EROOMTYPE.LEGEND_LACRIMA:
                switch (_room.GetComponent<DungeonRoomManager>()._roomLevel)
                {
                    case 1:
                        readyname = "ready_1";
                        break;

                    case 2:
                        readyname = "ready_2";
                        break;

                    case 3:
                        readyname = "ready_3";
                        break;

                    case 4:
                        readyname = "ready_4";
                        break;

                    case 5:
                        readyname = "ready_5";
                        break;
                }
                break;
        }



        if (readyname != "")
        {
            Animator Animator = gameObject.GetComponent<Animator>();

            // Pending triggers are cleared first, so only the ready trigger is left set.
            SingletonMonoBehaviour<UtilityManager>.Ins.ResetTriggers(Animator);
            gameObject.GetComponent<Animator>().SetTrigger(readyname);
        }

    }
}
