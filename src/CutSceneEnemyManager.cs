/*
 * For a cutscene character whose data marks it as an enemy, every timeOut seconds while blnAction
 * is false it tweens back over 0.1 s to the position stored in its charaData and clears its
 * rotation.
 */
using UnityEngine;
using DG.Tweening;
public class CutSceneEnemyManager : MonoBehaviour
{
    /// <summary>
    /// Seconds between returns to the stored position.
    /// </summary>
    public float timeOut = 2.0f;
    /// <summary>
    /// When false, the timer still runs and resets, but no move happens.
    /// </summary>
    public bool moveflg = true;
    float timeElapsed = 0f;
    public bool blnAction = false;
    public bool SDflg = false;
    public Material EnemyMaterial;
    private Vector3 v;
    private void Awake()
    {
    }
    public void SetEnemyMaterial()
    { 
        // Assigns EnemyMaterial to this object's SpriteRenderer.
        this.gameObject.GetComponent<SpriteRenderer>().material = EnemyMaterial;
    }
    void Update()
    {
        if(this.gameObject.GetComponent<CAM.CutSceneActionManager>().charaData.eCHARATYPE == COMDATA.ECHARATYPE.ENEMY && blnAction == false)
        {

            timeElapsed += Time.deltaTime;
            if (timeElapsed >= timeOut)
            {
                RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
                if (moveflg)
                {
                    rectTransform.DOLocalMove(new Vector3(this.gameObject.GetComponent<CAM.CutSceneActionManager>().charaData.Pos.x, 
                        this.gameObject.GetComponent<CAM.CutSceneActionManager>().charaData.Pos.y,
                        this.gameObject.GetComponent<CAM.CutSceneActionManager>().charaData.Pos.z),
                        0.1f);
                    rectTransform.transform.localRotation = Quaternion.identity;
                }
                // Reset happens whether or not a move was started, so moves keep the timeOut
                // spacing.
                timeElapsed = 0;
            }
        }        
    }
    private void Start()
    {
          v = GetComponent<RectTransform>().transform.position;
    }
}
