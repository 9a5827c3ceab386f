/*
 * Reads a colon-separated string field by field through a forward-only cursor. Parse splits the
 * text and resets both cursors; each Get...NextWord call advances one field and returns an empty
 * string or 0 when that field is missing or empty. GetIntNextChildWord walks the current field one
 * character at a time as digits, and ClearChildArray resets that inner cursor before another field
 * is walked.
 */
using System;
using UnityEngine;

public class TextParser
{
	private string[] words;
	private int array;
	private int childArray;
	
	public TextParser()
	{
	}

	public bool Parse(string text)
	{
		this.words = null;
		this.array = -1;
		this.childArray = -1;

		if (string.IsNullOrEmpty(text)) 
		{
			return false;
		}

		this.words = text.Split (':');

		return true;
	}

	private bool IsRight()
	{
		if(this.array < 0)
		{
			return false;
		}
		if(this.array >= this.words.Length)
		{
			return false;
		}
		if(string.IsNullOrEmpty(this.words[this.array]))
		{
			return false;
		}

		return true;
	}

	public string GetStringNextWord()
	{
	    this.array++;
		if(!this.IsRight())
		{
			return string.Empty;
		}
		
		return this.words[this.array];
	}
	
	public int GetIntNextWord()
	{
		this.array++;
		if(!this.IsRight())
		{
			return 0;
		}

		return Convert.ToInt32 (this.words[this.array]);
	}
	
	public long GetLongNextWord()
	{
		array++;
		if(!this.IsRight())
		{
			return 0;
		}

		return Convert.ToInt64 (this.words[this.array]);
	}

	public bool GetIntNextChildWord(ref int value)
	{
		if(!this.IsRight())
		{
			return false;
		}
		
		this.childArray++;
		if(this.childArray < 0)
		{
			return false;
		}
		if(this.childArray >= this.words[this.array].Length)
		{
			return false;
		}
		
		// For "A:305", two GetStringNextWord calls reach "305", then child calls yield 3, 0, 5 and
		// then false; a non-digit character yields -1.
		value = (int)(char.GetNumericValue(this.words[this.array][this.childArray]));

		return true;
	}
	
	public void ClearChildArray()
	{
		this.childArray = -1;
	}
}
