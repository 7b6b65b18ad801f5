/*
 * Gives subclass T a single static instance, found with FindObjectOfType the first time it is
 * accessed, with an error logged if none exists. Unless dontDESTROY_under_SINGLETON is set, the
 * instance survives scene loads. Awake calls CheckInstance, which removes any extra copy.
 */
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
  public static bool dontDESTROY_under_SINGLETON = false;
  private static T instance;
  public static T Ins { get { return Instance; } }


  public static T Instance
  {
    get
    {
      if (instance == null)
      {
        instance = (T)FindObjectOfType(typeof(T));

        if (instance == null)
        {
          Debug.LogError(typeof(T) + " is nothing");
        }
        else
        {
          // dontDESTROY_on_load.txtが存在する場合は以下の処理を実行しない
          if (!dontDESTROY_under_SINGLETON)
          {
            // シーンが切り替わってもインスタンスを破棄しないようにする
            // GameObjectがRoot階層に存在しないと、DontDestroyOnLoad()は無効になる。
            DontDestroyOnLoad(instance);
          }
        }
      }

      return instance;
    }
  }

  protected virtual void Awake()
  {
    // 他のGameObjectにアタッチされているか調べる.
    // アタッチされている場合は破棄する.

    CheckInstance();
  }

  protected bool CheckInstance()
  {
    if (instance == null)
    {
      instance = (T)FindObjectOfType(typeof(T));

      return true;
    }
    else if (Instance == this)
    {
      return true;
    }

    // Only this duplicate component is destroyed; its GameObject stays.
    Destroy(this);
    return false;
  }

}
