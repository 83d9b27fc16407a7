/*
 * Holds the login reply and the player record nested in it. PlayInfo travels as field 2 holding
 * its own full encoding, written with ToByteString and read back with PlayInfo.Parser.
 */
using Google.Protobuf;

/// <summary>
/// 登陆回包：token和玩家信息
/// </summary>
public sealed class S2C_Login : ProtoMessage<S2C_Login>
{
    public string Token { get; set; } = "";

    public PlayInfo PlayInfo { get; set; }

    public override void WriteTo(CodedOutputStream output)
    {
        if (Token.Length != 0)
        {
            output.WriteTag(1, WireFormat.WireType.LengthDelimited);
            output.WriteString(Token);
        }
        // A null PlayInfo writes nothing. One with AccountId 0 still writes tag 18 and a zero
        // length, so the reader gets an empty PlayInfo instead of null.
        if (PlayInfo != null)
        {
            output.WriteTag(2, WireFormat.WireType.LengthDelimited);
            output.WriteBytes(PlayInfo.ToByteString());
        }
    }

    protected override void ReadField(CodedInputStream input, uint tag)
    {
        switch (tag)
        {
            case 10: Token = input.ReadString(); break;
            case 18: PlayInfo = PlayInfo.Parser.ParseFrom(input.ReadBytes()); break;
            default: input.SkipLastField(); break;
        }
    }
}

/// <summary>
/// 玩家信息
/// </summary>
public sealed class PlayInfo : ProtoMessage<PlayInfo>
{
    public ulong AccountId { get; set; }

    public override void WriteTo(CodedOutputStream output)
    {
        if (AccountId != 0)
        {
            output.WriteTag(1, WireFormat.WireType.Varint);
            output.WriteUInt64(AccountId);
        }
    }

    protected override void ReadField(CodedInputStream input, uint tag)
    {
        switch (tag)
        {
            // Tag 8 is field 1, read as a 64-bit varint.
            case 8: AccountId = input.ReadUInt64(); break;
            default: input.SkipLastField(); break;
        }
    }
}
