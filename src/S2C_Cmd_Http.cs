/*
 * The server's reply to a C2S_Cmd_Http, encoded by hand: a ResultCode and, where a call returns
 * something, an encoded inner message such as S2C_Login in Data.
 */
using Google.Protobuf;

/// <summary>
/// 服务器的http回包：结果和回包内容
/// </summary>
public sealed class S2C_Cmd_Http : ProtoMessage<S2C_Cmd_Http>
{
    public ResultCode Cmd { get; set; }

    public ByteString Data { get; set; } = ByteString.Empty;

    public override void WriteTo(CodedOutputStream output)
    {
        if (Cmd != ResultCode.Default)
        {
            output.WriteTag(1, WireFormat.WireType.Varint);
            output.WriteEnum((int)Cmd);
        }
        if (Data.Length != 0)
        {
            output.WriteTag(2, WireFormat.WireType.LengthDelimited);
            output.WriteBytes(Data);
        }
    }

    protected override void ReadField(CodedInputStream input, uint tag)
    {
        switch (tag)
        {
            // Tag 8 is field 1 as a varint, and tag 18 is field 2, length-delimited.
            case 8: Cmd = (ResultCode)input.ReadEnum(); break;
            case 18: Data = input.ReadBytes(); break;
            default: input.SkipLastField(); break;
        }
    }
}
