using UnityEngine;

/// <summary>
/// @ brief  App Review logic class.
/// </summary>
public class AppReview {

	public AppReview() {
	}

	/// <summary>
	/// If this dialog is showed then auto start or disabe
	/// </summary>
	private bool showMessage = false;
	public bool ShowMessage {
		set { showMessage = value; }
		get { return showMessage; }
	}

	/// <summary>
	/// Rejection Count 
	/// </summary>
	private int rejection = 0;
	public int Rejection {
		// Setters accept any value. Only the Add methods enforce the caps.
		set { rejection = value; }
		get { return rejection; }
	}

	/// <summary>
	/// Agree Count
	/// </summary>
	private int agree = 0;
	public int Agree {
		set { agree = value; }
		get { return agree; }
	}

	/// <summary>
	/// Capped at 3. Further calls do nothing.
	/// </summary>
	public void AddRejection() {
		if (rejection >= 3)
			return;
		rejection++;
	}

	/// <summary>
	/// Capped at 1, so agree works as a flag.
	/// </summary>
	public void AddAgree() {
		if (agree >= 1)
			return;

		agree++;
	}
}
