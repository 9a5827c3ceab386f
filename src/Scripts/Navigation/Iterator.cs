/*
 * Abstract contract for walking, testing and editing a collection of nodes one at a time; each
 * implementation decides the order and the storage.
 */
using System ;
using System.Collections.Generic;

// 노드 모음을 차례로 도는 반복자
public abstract class Iterator<T>
{
	public abstract T First ();
	public abstract T Next ();
	public abstract T Current ();
	public abstract bool IsEmpty ();
	public abstract bool IsDone ();
	public abstract void Rewind ();
	public abstract bool Contains (T theObject);
	public abstract void Add (T theObject);
	public abstract void Remove (T theObject);
	public abstract void Clear ();
}
