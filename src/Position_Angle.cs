/*
 * Stores position, angle and scale as separate float fields, plus an active flag and an optional
 * direction string, in a serializable form. The setters split Vector3 values into fields, and the
 * getters build new Vector3s from them.
 */
using UnityEngine;

[System.Serializable]
public class Position_Angle{
	public float positionX;
	public float positionY;
	public float positionZ;
	public float angleX;
	public float angleY;
	public float angleZ;
	public float scaleX;
	public float scaleY;
	public float scaleZ;
	public bool isActive;
	public string dir;

	//インスタンス化のタイミングで値を設定できるようにする


	public Position_Angle(Vector3 position,Vector3 angle,Vector3 scale,bool isActive){
		SetPosition (position);
		SetAngle (angle);
		SetScale (scale);
		this.isActive = isActive;
	}

	/// <summary>
	/// Same as the four-argument constructor but also stores dir; the other constructor leaves dir
	/// null.
	/// </summary>
	public Position_Angle(Vector3 position,Vector3 angle,Vector3 scale,bool isActive,string dir){
		SetPosition (position);
		SetAngle (angle);
		SetScale (scale);
		this.isActive = isActive;
		this.dir = dir;
	}

	//以下はなくても大丈夫だが、あった方がアクセスしやすいようになる。
	public void SetPosition(Vector3 position){
		positionX = position.x;
		positionY = position.y;
		positionZ = position.z;
	}

	public void SetAngle(Vector3 angle){
		angleX = angle.x;
		angleY = angle.y;
		angleZ = angle.z;
	}

	public void SetScale(Vector3 scale){
		scaleX = scale.x;
		scaleY = scale.y;
		scaleZ = scale.z;
	}

	public Vector3 GetPosition(){
		return new Vector3 (positionX, positionY, positionZ);
	}

	public Vector3 GetAngle(){
		return new Vector3 (angleX, angleY, angleZ);
	}

	public Vector3 GetScale(){
		return new Vector3 (scaleX, scaleY, scaleZ);
	}
}
