/*
 * Pairs a UI Button reference with a separate interactable flag, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonControl
{
    public Button Button;
    public bool interactable;
}
