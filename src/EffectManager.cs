/*
 * Mirrors a set of enemy skill particle effects horizontally by negating rotations and x
 * positions. EnemyInit works through three lists and skips null entries. The negations toggle, so
 * a second call undoes the rotation and position changes.
 */
using System.Collections.Generic;
using UnityEngine;

/**
	* @file		EffectManager.cs
	* @brief	エネミーのスキルパーティクルの座標などを調整する処理
	* @date	2026/02/02
	*/
public class EffectManager : MonoBehaviour
{
	public List<GameObject> Normals = new List<GameObject>();///<エネミーを中心にするパーティクル
	public List<GameObject> Shapes = new List<GameObject>();//<エネミーの中心からずれるパーティクル
	public List<GameObject> Textures = new List<GameObject>();//<画像が対象

	//////////////////////////////////////////////////////////
	/// <summary>
	///エネミーの座標に合わせてパーティクルを調整する処理
	/// </summary>
	//////////////////////////////////////////////////////////
	public void EnemyInit()
	{
		Normals.ForEach(n=> 
		{
			if (n != null) 
			{
				var main = n.GetComponent<ParticleSystem>().main;
				// Assigning a float makes the start rotation a single constant, so a curve or
				// two-value range is replaced by the negated constant value.
				main.startRotation = -main.startRotation.constant;
			}
		});
		Shapes.ForEach(n=> 
		{
			if(n != null)
			{
				var shape = n.GetComponent<ParticleSystem>().shape;
				// Only the y angle of the emitter shape is negated, mirroring its direction while
				// x and z stay.
				shape.rotation = new Vector3(shape.rotation.x, -shape.rotation.y, shape.rotation.z);
			}
		});
		Textures.ForEach(t=> 
		{
			if(t != null)
			{
				// Negating local x mirrors the effect's offset, e.g. 0.5 becomes -0.5; flip x on
				// the renderer then mirrors the image itself.
				t.GetComponent<Transform>().localPosition = new Vector3(t.GetComponent<Transform>().localPosition.x * -1, t.GetComponent<Transform>().localPosition.y, t.GetComponent<Transform>().localPosition.z);
			    t.GetComponent<ParticleSystemRenderer>().flip = new Vector3(1, 0, 0);
			}
		});
	}
}
