/*
 * Wraps a request as protobuf: a token, a RequestType, and Data holding an inner message that is
 * already encoded, such as a C2S_Login. The receiver parses Data again according to Type.
 */
using Google.Protobuf;

/// <summary>
/// 客户端的http请求：token、请求类型和请求内容
/// </summary>
public sealed class C2S_Cmd_Http : ProtoMessage<C2S_Cmd_Http>
{
    public string Token { get; set; } = "";

    public RequestType Type { get; set; }

    public ByteString Data { get; set; } = ByteString.Empty;

    public override void WriteTo(CodedOutputStream output)
    {
        if (Token.Length != 0)
        {
            output.WriteTag(1, WireFormat.WireType.LengthDelimited);
            output.WriteString(Token);
        }
        if (Type != RequestType.Default)
        {
            output.WriteTag(2, WireFormat.WireType.Varint);
            output.WriteEnum((int)Type);
        }
        // An empty Data leaves field 3 out, so a message that is read back keeps its initial
        // ByteString.Empty rather than null.
        if (Data.Length != 0)
        {
            output.WriteTag(3, WireFormat.WireType.LengthDelimited);
            output.WriteBytes(Data);
        }
    }

    protected override void ReadField(CodedInputStream input, uint tag)
    {
        switch (tag)
        {
            case 10: Token = input.ReadString(); break;
            case 16: Type = (RequestType)input.ReadEnum(); break;
            case 26: Data = input.ReadBytes(); break;
            default: input.SkipLastField(); break;
        }
    }
}
