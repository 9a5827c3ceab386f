using UnityEngine;

//***********************************************************
// Basic
// 유닛에 붙는 기본 컴포넌트들의 부모.
// UnitCreator.InitComponent 가 유닛 생성 때 Init 을 부른다.
//***********************************************************
public abstract class Basic : MonoBehaviour
{
	public abstract void Init();
}
