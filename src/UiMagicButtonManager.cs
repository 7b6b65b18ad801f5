/*
 * Declares a MonoBehaviour that has no fields or methods of its own.
 */
using DBOARD;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using COMDATA;

public class UiMagicButtonManager : MonoBehaviour
{
}
