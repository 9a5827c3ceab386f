/// <summary>
/// Protects packets with a digest checksum, encryption and one sequence state per direction. For
/// outgoing packets, PrepareMsg stamps the send state, stores a digest of the buffer as the
/// checksum, encrypts from byte 8 onward and advances the send state. For incoming packets,
/// IsCheckSum decrypts in place and compares a fresh digest with the one sent. CheckState then
/// requires the packet's state to match the expected receive state.
/// </summary>
public class TCPSecurity : NetworkSecurity
{
    NetworkSecurityFSM sndState = new NetworkSecurityFSM();
    NetworkSecurityFSM rcvState = new NetworkSecurityFSM();
    Cryption cryption = new Cryption();

    public void InitState()
    {
        sndState.InitState();
        rcvState.InitState();
    }

    protected void EncryptMsg(CPacket rkPacket)
    {
        uint Digest = cryption.MakeDigest(rkPacket.GetBuffer(), rkPacket.GetBufferSize());
        rkPacket.SetCheckSum(Digest);

        cryption.Encrypt(rkPacket.GetBuffer(), 8, rkPacket.GetBufferSize() - 8);
    }

    protected void DecryptMsg(CPacket rkPacket)
    {
        cryption.Decrypt(rkPacket.GetBuffer(), 8, rkPacket.GetBufferSize() - 8);
    }

    public override bool IsCheckSum(CPacket rkPacket)
    {
        DecryptMsg(rkPacket);
        rkPacket.AssignBufferToCheckSumAndState();

        uint sendDigest = rkPacket.GetCheckSum();

        // The checksum field is zeroed while hashing and then restored, so the digest covers the
        // packet without its own sum.
        rkPacket.SetCheckSum(0);
        uint Digest = cryption.MakeDigest(rkPacket.GetBuffer(), rkPacket.GetBufferSize());
        rkPacket.SetCheckSum(sendDigest);

        if(Digest == rkPacket.GetCheckSum())
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public override int GetSndState()
    {
        return sndState.GetState();
    }

    public override void UpdateSndState()
    {
        sndState.UpdateState();
    }

    public override int GetRcvState()
    {
        return rcvState.GetState();
    }

    public override void UpdateRcvState()
    {
        rcvState.UpdateState();
    }

    public override bool CheckState(CPacket rkPacket)
    {
        // A receive state of -1 means not yet synced. The first packet's state seeds both
        // directions, and the send state advances once.
        if (GetRcvState() == -1)
        {
            rcvState.SetState(rkPacket.GetState());
            sndState.SetState(rkPacket.GetState());
            UpdateSndState();
        }
        else if (GetRcvState() != rkPacket.GetState())
        {
            return false;
        }

        UpdateRcvState();
        return true;
    }

    public override void PrepareMsg(CPacket rkPacket)
    {
        rkPacket.SetState(GetSndState());
        EncryptMsg(rkPacket);
        UpdateSndState();
    }

    public override void CompletionMsg(CPacket rkPacket)
    {

    }
}
