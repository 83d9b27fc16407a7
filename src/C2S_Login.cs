/*
 * Login request encoded by hand as protobuf; the server parses it out of C2S_Cmd_Http.Data when
 * the request type is Login. Each of its three fields is written only when it differs from its
 * default.
 */
using Google.Protobuf;

/// <summary>
/// 登陆请求
/// </summary>
public sealed class C2S_Login : ProtoMessage<C2S_Login>
{
    public string Account { get; set; } = "";

    public string Password { get; set; } = "";

    public PlatformType PlatformType { get; set; }

    public override void WriteTo(CodedOutputStream output)
    {
        if (Account.Length != 0)
        {
            output.WriteTag(1, WireFormat.WireType.LengthDelimited);
            output.WriteString(Account);
        }
        if (Password.Length != 0)
        {
            output.WriteTag(2, WireFormat.WireType.LengthDelimited);
            output.WriteString(Password);
        }
        if (PlatformType != PlatformType.Default)
        {
            output.WriteTag(3, WireFormat.WireType.Varint);
            output.WriteEnum((int)PlatformType);
        }
    }

    protected override void ReadField(CodedInputStream input, uint tag)
    {
        switch (tag)
        {
            case 10: Account = input.ReadString(); break;
            case 18: Password = input.ReadString(); break;
            // Tag 24 is field 3 as a varint (3 << 3 | 0); tags 10 and 18 are fields 1 and 2,
            // length-delimited.
            case 24: PlatformType = (PlatformType)input.ReadEnum(); break;
            default: input.SkipLastField(); break;
        }
    }
}
