/*
 * Counts a UILabel up from 0 to a target value. Init finds the label, SetInfo sets the target and
 * shows 0, Play starts the count, and FixedUpdate steps the value until it reaches the target.
 */
using UnityEngine;
using System.Text;

public class ResultLabelUpdater : MonoBehaviour
{
 	public enum State
	{
		Play = 0,		
		Stop,
	}	
	protected const float PlayTime = 1.2f;
	protected const float Length = 0.01f;

	protected const string stringFormat = "{0:F0}";	

	protected float variation;
	protected float startPoint;
	protected float endPoint;	
	protected float lapse;

	protected UILabel label;

	protected State state = State.Stop;
	protected StringBuilder stringBuilder = new StringBuilder();
	
	public virtual void Init()
	{
 		label = GetComponent<UILabel>();
   		if (label == null)
   		{
			MonoSingleton<CLog>.Instance.ErrorLog();				
			return;	
   		}
	}
	
	public void SetInfo(int point)
	{
		endPoint = point;
		startPoint = 0.0f;				
	
		// Step per FixedUpdate is point / 1.2 * 0.01. For example, 120 gives 1.0, so the count
		// takes 120 steps; a point of 0 gives a step of 0 and stops on the first step.
		variation = point / PlayTime * Length;
		
		stringBuilder.Length = 0;
		stringBuilder.Append(string.Format(stringFormat, startPoint));
 		label.text = stringBuilder.ToString();
	}

	public void Play()
	{		
		lapse = Time.time;	
			
		state = State.Play;
	}
	
	public void Stop()
	{
		state = State.Stop;
	}

	// 업데이트

	void FixedUpdate() 
	{
		if (state != State.Play) 
		{
			return;
		}

		// lapse is set only in Play, so this holds back only the first 0.01 seconds after Play.
		if (Time.time - lapse < Length) 
		{
			return;
		}
		
		stringBuilder.Length = 0;
   		// Abs keeps the step positive, so MoveTowards still approaches a negative endPoint.
   		startPoint = Mathf.MoveTowards(startPoint, endPoint, Mathf.Abs(variation));		
		stringBuilder.Append(string.Format(stringFormat, startPoint));
 		label.text = stringBuilder.ToString();
		
		if (Mathf.Abs(endPoint - startPoint) > 0.1)
		{
			return;
		}
		
		state = State.Stop;
	}
}
