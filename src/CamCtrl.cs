/*
 * Moves the attached camera in its local X/Y plane while arrow keys are held, one step of
 * sensitiveMove per axis each frame. Start caches the Camera, and Update does nothing until both
 * the camera and a keyboard exist.
 */
using Cysharp.Threading.Tasks.Triggers;
using DamageNumbersPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class CamCtrl : MonoBehaviour
{
	//カメラ
	private Camera cam;
	//セットする位置
	private Vector3 startAngle;


	public bool widthReference = true;
	public float validWidth = 0.25f;
	public float timeout = 0.5f;						
	
	private Vector2 startPos;							
	private Vector2 endPos;								
	private float limitTime;							
	private Vector2 swipeDir = Vector2.zero;

	private bool pressing;								
	private float dx;									
	private float dy;

	// 感度
	public float sensitiveMove = 0.8f;

	void OnEnable ()
	{
		pressing = false;
	}

	void Start ()
	{
		cam = GetComponent<Camera> ();
	}

	void Update()
	{	
		if(cam == null) return;
		if(Keyboard.current == null) return;

		// 右キー
		if (Keyboard.current.rightArrowKey.isPressed)
		{
			dx = +1;
			pressing = true;
		}
		// 左キー
		if (Keyboard.current.leftArrowKey.isPressed)
		{
			dx = -1;
			pressing = true;
		}
		// 上キー
		if (Keyboard.current.upArrowKey.isPressed)
		{
			dy = +1;
			pressing = true;
		}
		// 下キー
		if (Keyboard.current.downArrowKey.isPressed)
		{
			dy = -1;
			pressing = true;
		}

		if(pressing)
		{
			// The step is not scaled by Time.deltaTime. With 0.8 and up plus right held, the
			// camera moves by (+0.8, +0.8) every frame, so its speed follows the frame rate.
			float vx = dx * sensitiveMove;
			float vy = dy * sensitiveMove;
			var pos = cam.transform.localPosition;
			pos.x += vx;
			pos.y += vy;
			cam.transform.localPosition = pos; 
			// Clearing the flag and both axes here makes the camera stop on the first frame in
			// which no key is held.
			pressing = false;
			dx = 0;
			dy = 0;
		}
	}
}
