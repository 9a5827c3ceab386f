/// <summary>
/// Holds an integer state that starts at the -1 sentinel. UpdateState leaves the sentinel
/// unchanged, so SetState must seed it first. Otherwise UpdateState scrambles the value (for
/// example, 0 becomes 166468) and negates a negative result.
/// </summary>
public class NetworkSecurityFSM
{
	public const int MAGIC_TOKEN_FSM		= -1;

	private int m_iState = 0;

	public NetworkSecurityFSM()
	{
		InitState();
	}

	public void InitState()
	{
		m_iState = NetworkSecurityFSM.MAGIC_TOKEN_FSM;

		return;
	}

	public void UpdateState()
	{
		if (!IsFirst())
		{
			m_iState = (~m_iState + 0x14FB) * 0x1f;
			m_iState = m_iState ^ (m_iState >> 0x10);

			if (m_iState < 0)
				m_iState = -m_iState;
		}

		return;
	}

	public bool IsFirst()
	{
		if (m_iState == MAGIC_TOKEN_FSM)
			return true;

		return false;
	}

	public int GetState()
	{
		return m_iState;
	}

	public void SetState(int iState)
	{
		m_iState = iState;

		return;
	}
}
