/*
 * Keeps a per-frame snapshot of up to ten touches from Unity's Input API. The snapshot can be
 * queried by slot position (the ByArray methods) or by finger id. Update calls ProcessInput every
 * frame, which overwrites the first count slots in place. Every query only looks at slots below
 * count, so data left in higher slots from earlier frames is never returned. Movement deltas are
 * scaled down by a factor of ten.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputManager : MonoSingleton<InputManager>
{
	//***********************************************************
	// Contants
	//***********************************************************

	private const int Max = 10;
	/// <summary>
	/// Touch deltas are divided by this, so a 20-pixel move becomes 2.
	/// </summary>
	private const int DeltaReduce = 10;
	
	//***********************************************************
	// Enums
	//***********************************************************

	// InputState
	private enum InputState
	{
		/// <summary>
		/// Given to any touch phase that the mapping in ProcessInput does not name.
		/// </summary>
		None = 0,
		Down = 1,
		Up = 2,
		Stationary = 3,
		Move = 4
	}

	//***********************************************************
	// class
	//***********************************************************

	private class InputInfo
	{
		/// <summary>
		/// Holds the touch's fingerId, which the finger-id queries match against.
		/// </summary>
		public int index = 0;
		public InputState state = InputState.None;
		public Vector3 position = new Vector3(0, 0, 0);
		public Vector2 delta = new Vector2(0, 0);
	}

	//***********************************************************
	// Fields
	//***********************************************************

	private int count = 0;
	/// <summary>
	/// Filled with Max slots by the constructor, so ProcessInput can index into it without adding
	/// entries.
	/// </summary>
	private List<InputInfo> inputInfos = new List<InputInfo>();

	//***********************************************************
	// UnityEngine
	//***********************************************************

	public InputManager ()
	{
		// Pre-fills every slot once; later frames only change their contents.
		for(int i = 0; i < Max; i++)
		{
			inputInfos.Add(new InputInfo());
		}
	}

	//***********************************************************
	// Properties
	//***********************************************************

	public int Count { get { return count; } }

	//***********************************************************
	// Funtions
	//***********************************************************

	public int IndexByArray (int array)
	{
		// A slot outside the active range returns -1 rather than throwing.
		if(array < 0 || array >= count) { return -1; }
		return inputInfos[array].index;
	}

	public Vector3 PositionByArray (int array)
	{
		if(array < 0 || array >= count) { return Vector3.zero; }
		return inputInfos[array].position;
	}
	
	public bool DownByArray (int array)
	{
		if(array < 0 || array >= count) { return false; }
		return inputInfos[array].state == InputState.Down;
	}
	
	public bool UpByArray (int array)
	{
		if(array < 0 || array >= count) { return false; }
		return inputInfos[array].state == InputState.Up;
	}
	
	public bool StationaryByArray (int array)
	{
		if(array < 0 || array >= count) { return false; }
		return inputInfos[array].state == InputState.Stationary;
	}
	
	public bool MoveByArray (int array)
	{
		if(array < 0 || array >= count) { return false; }
		return inputInfos[array].state == InputState.Move;
	}
	
	public Vector2 DeltaByArray (int array)
	{
		if(array < 0 || array >= count) { return Vector2.zero; }
		return inputInfos[array].delta;
	}

	/// <summary>
	/// Searches the active slots linearly for the finger id; when none matches, it returns the zero
	/// vector, which looks the same as a touch at the origin.
	/// </summary>
	public Vector3 Position (int findIndex)
	{
		for(int i = 0; i < count; ++i)
		{
			if(inputInfos[i].index != findIndex) { continue; }
			return inputInfos[i].position;
		}

		return Vector3.zero;
	}

	public Vector2 Delta (int findIndex)
	{
		for(int i = 0; i < count; ++i)
		{
			if(inputInfos[i].index != findIndex) { continue; }
			return inputInfos[i].delta;
		}
		
		return Vector2.zero;
	}
	
	/// <summary>
	/// True only on the frame the touch began, because ProcessInput maps Began to Down.
	/// </summary>
	public bool Down (int findIndex)
	{
		for(int i = 0; i < count; ++i)
		{
			if(inputInfos[i].index != findIndex) { continue; }
			return inputInfos[i].state == InputState.Down;
		}
		
		return false;
	}
	
	public bool Up (int findIndex)
	{
		for(int i = 0; i < count; ++i)
		{
			if(inputInfos[i].index != findIndex) { continue; }
			return inputInfos[i].state == InputState.Up;
		}

		return false;
	}
	
	public bool Stationary (int findIndex)
	{
		for(int i = 0; i < count; ++i)
		{
			if(inputInfos[i].index != findIndex) { continue; }
			return inputInfos[i].state == InputState.Stationary;
		}
		
		return false;
	}

	public bool Move (int findIndex)
	{
		for(int i = 0; i < count; ++i)
		{
			if(inputInfos[i].index != findIndex) { continue; }
			return inputInfos[i].state == InputState.Move;
		}
		
		return false;
	}

	/// <summary>
	/// True while the finger id is among the active touches this frame.
	/// </summary>
	public bool IsExist (int findIndex)
	{
		for(int i = 0; i < count; ++i)
		{
			if(inputInfos[i].index != findIndex) { continue; }
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// True when the touch lies inside a square of half-width range around findPosition, edges
	/// included. For a touch at (100,100) with range 5, (104,96) gives true and (106,100) gives
	/// false; an unknown id gives false.
	/// </summary>
	public bool IsStationary (int findIndex, Vector2 findPosition, float range)
	{
		for(int i = 0; i < count; ++i)
		{
			if(inputInfos[i].index != findIndex) { continue; }
			if(findPosition.x < inputInfos[i].position.x - range || findPosition.x > inputInfos[i].position.x + range ||
			   findPosition.y < inputInfos[i].position.y - range || findPosition.y > inputInfos[i].position.y + range)
			{
				return false;
			}
			return true;
		}
		
		return false;
	}

	public void ProcessInput ()
	{
		// Touches beyond Max are ignored; slots from the old count upward keep stale data but fall
		// outside every query.
		count = Input.touchCount;
		if(count > Max) { count = Max; }

		for(int i = 0; i < count; ++i)
		{
			Touch touch = Input.touches[i];
			InputInfo info = inputInfos[i];

			info.index = touch.fingerId;
			info.position.x = touch.position.x;
			info.position.y = touch.position.y;
			// Float division, so small deltas keep their fractions.
			info.delta.x = touch.deltaPosition.x / DeltaReduce;
			info.delta.y = touch.deltaPosition.y / DeltaReduce;
			// Began becomes Down, Stationary stays Stationary, Moved becomes Move, and both Ended
			// and Canceled become Up.
			if(touch.phase == TouchPhase.Began)
			{
				info.state = InputState.Down;
			}
			else if(touch.phase == TouchPhase.Stationary)
			{
				info.state = InputState.Stationary;
			}
			else if(touch.phase == TouchPhase.Moved)
			{
				info.state = InputState.Move;
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				info.state = InputState.Up;
			}
			else
			{
				info.state = InputState.None;
			}
		}
	}
	
	void Update ()
	{
		ProcessInput();
	}
}
