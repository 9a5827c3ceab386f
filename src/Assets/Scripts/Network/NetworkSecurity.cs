/// <summary>
/// Base packet-security policy whose virtual hooks impose nothing: every check returns true, both
/// state getters return -1, and the update, prepare and completion hooks do nothing, so any real
/// behavior must come from a derived class.
/// </summary>
public class NetworkSecurity
{
	public NetworkSecurity()
	{

	}

	public virtual bool UpdateReceiveCount() { return true; }

	public virtual bool IsCheckSum(CPacket rkPacket) { return true; }

	public virtual int GetSndState() { return -1; }
	public virtual void UpdateSndState() { return; }

	public virtual int GetRcvState() { return -1; }
	public virtual void UpdateRcvState() { return; }

	public virtual bool CheckState(CPacket rkPacket) { return true; }

	public virtual void PrepareMsg(CPacket rkPacket) { return; }

	public virtual void CompletionMsg(CPacket rkPacket) { return; }
}
