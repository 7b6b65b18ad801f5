using UnityEngine;

/// <summary>
/// Long-press component on a button; the game only switches it on (enabled) or removes it.
/// </summary>
public class LongPressButtonManager : MonoBehaviour
{
}
