using UnityEngine;

/// <summary>
/// @brief		Updater Slider.
/// </summary>
public class UpdaterSlider
{
	/// <summary>
	/// UpdateWnd from title window.
	/// </summary>
	private UpdateWnd	updateWnd = null;
	
	/// <summary>
	/// Max value.
	/// </summary>
	private int			maxSliderValue = 0;
	
	/// <summary>
	/// Current value.
	/// </summary>
	private int			currentSliderValue = 0;

	/// <summary>
	/// Constructor.
	/// </summary>
	public UpdaterSlider() : base()
	{
	}

	/// <summary>
	/// Initialize Updater.
	/// </summary>
	public void Init()
	{
		/// Topwindow.
		TopWnd topWindow = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (null == topWindow)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		/// Titlewindow.
		TitleWnd titleWindow = topWindow.FindChild(WndType.Title) as TitleWnd;
		if (null == titleWindow)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		/// Updatewindow.
		updateWnd = titleWindow.FindChild(WndType.Update) as UpdateWnd;
		if (null == updateWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
	}

	/// <summary>
	/// Set the sliderValue.
	/// </summary>
	public void AddMaxSliderValue(int value)
	{
		maxSliderValue += value;
	}

	/// <summary>
	/// Clear the slider.
	/// </summary>
	public void ClearSliderValue()
	{
		maxSliderValue = 0;
		currentSliderValue = 0;
	}

	/// <summary>
	/// Set the slider.
	/// </summary>
	public void SetSlider(int current, int max, UpdaterStateID state)
	{
		// A zero max would give Infinity or NaN, so the update is skipped.
		if (0 == max)
		{
			return;
		}

		// Each state maps its own fraction into a band: value = fraction * Range + Progress.
		// Halfway through a live download gives 0.5 * 0.85 + 0.1 = 0.525.
		float normalizedValue = (float)current / (float)max;
		
		//< Set the range.
		normalizedValue *= Range(state, false);
		
		//< Get the progress value about each state.
		normalizedValue += Progress(state, false);
		
		UISetSlider(normalizedValue);
	}

	/// <summary>
	/// Set the slider.
	/// </summary>
	public void SetSlider(int current, UpdaterStateID state, bool prepare)
	{
		// Same guard. currentSliderValue is not advanced while max is zero.
		if (0 == maxSliderValue)
		{
			return;
		}

		// Callers pass the amount added since the last call, not a running total.
		currentSliderValue += current;
		float normalizedValue = (float)currentSliderValue / (float)maxSliderValue;
		
		//< Set the range.
		normalizedValue *= Range(state, prepare);
		
		//< Get the progress value about each state.
		normalizedValue += Progress(state, prepare);
		
		UISetSlider(normalizedValue);
	}

	/// <summary>
	/// Slider is compelete.
	/// </summary>
	public void CompeleteSlider()
	{
		UISetSlider(1.0f);
	}

	/// <summary>
	/// Range about each.
	/// </summary>
	private float Range(UpdaterStateID state, bool prepare)
	{
		// Bands: prepare download 0–0.025, prepare unzip 0.025–0.05, check 0.05–0.1, live
		// download/unzip 0.1–0.95, move 0.95–1.0.
		if (UpdaterStateID.Download == state && true == prepare)
		{
			return 0.025f;
		}

		if(UpdaterStateID.Unzip == state && true == prepare)
		{
			return 0.025f;
		}

		if(UpdaterStateID.Check == state)
		{
			return 0.05f;
		}

		if(UpdaterStateID.Download == state && false == prepare)
		{
			return 0.85f;
		}

		if(UpdaterStateID.Unzip == state && false == prepare)
		{
			return 0.85f;
		}
		
		if(UpdaterStateID.Move == state)
		{
			return 0.05f;
		}

		// Prepare success fills 0.1–1.0. Live success has range 0 and Progress 1.0, so it stays
		// full.
		if(UpdaterStateID.Success == state && true == prepare)
		{
			return 0.9f;
		}

		return 0.0f;
	}

	/// <summary>
	/// Progress about each.
	/// </summary>
	private float Progress(UpdaterStateID state, bool prepare)
	{
		if (UpdaterStateID.Download == state && true == prepare)
		{
			return 0.0f;
		}

		if (UpdaterStateID.Unzip == state && true == prepare)
		{
			return 0.025f;
		}
		
		if (UpdaterStateID.Check == state)
		{
			return 0.05f;
		}
		
		if (UpdaterStateID.Download == state && false == prepare)
		{
			return 0.1f;
		}
		
		if (UpdaterStateID.Unzip == state && false == prepare)
		{
			return 0.1f;
		}
		
		if (UpdaterStateID.Move == state)
		{
			return 0.95f;
		}

		if (UpdaterStateID.Success == state && true == prepare)
		{
			return 0.1f;
		}

		if (UpdaterStateID.Success == state && false == prepare)
		{
			return 1.0f;
		}

		return 0.0f;
	}

	/// <summary>
	/// set the slider.
	/// </summary>
	void UISetSlider(float theValue)
	{
		// If Init failed to find the window, every UI update only logs.
		if (null == updateWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		//< Check the Range.
		if( 1.0f < theValue )  
		{
			theValue = 1.0f;
		}
		else if( 0 > theValue )
		{
			theValue = 0.0f;
		}
		
		//< Set the slider (WndUpdate)
		updateWnd.SetSlider(theValue);
		// Two decimals, e.g. 0.5234 shows as "52.34%". The separator follows the current culture.
		updateWnd.SetLabelProgress(string.Format("{0:n2}%", theValue * 100));
	}

	/// <summary>
	/// UISetText.
	/// </summary>
	public void UISetText(TextType textType)
	{
		if (null == updateWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		updateWnd.SetText(textType);
	}
}
