/*
 * Carries one ad state report as protobuf that is written and read by hand. WriteTo emits only the
 * fields that differ from their defaults. ReadField, called by ProtoMessage.MergeFrom, matches the
 * whole tag, which is the field number shifted left three bits plus the wire type.
 */
using Google.Protobuf;

/// <summary>
/// 广告状态上报：渠道、状态、广告类型、展示时间和距上次广告的间隔
/// </summary>
public sealed class C2S_AD : ProtoMessage<C2S_AD>
{
    public string Channel { get; set; } = "";

    public AD_TYPE StateType { get; set; }

    public uint Type { get; set; }

    public uint Time { get; set; }

    public uint Interval { get; set; }

    public override void WriteTo(CodedOutputStream output)
    {
        if (Channel.Length != 0)
        {
            output.WriteTag(1, WireFormat.WireType.LengthDelimited);
            output.WriteString(Channel);
        }
        // A StateType of Req leaves field 2 off the wire, so the reader keeps the property's
        // initial value for it.
        if (StateType != AD_TYPE.Req)
        {
            output.WriteTag(2, WireFormat.WireType.Varint);
            output.WriteEnum((int)StateType);
        }
        if (Type != 0)
        {
            output.WriteTag(3, WireFormat.WireType.Varint);
            output.WriteUInt32(Type);
        }
        if (Time != 0)
        {
            output.WriteTag(4, WireFormat.WireType.Varint);
            output.WriteUInt32(Time);
        }
        if (Interval != 0)
        {
            output.WriteTag(5, WireFormat.WireType.Varint);
            output.WriteUInt32(Interval);
        }
    }

    protected override void ReadField(CodedInputStream input, uint tag)
    {
        switch (tag)
        {
            // Tag 10 is field 1 with wire type 2 (1 << 3 | 2), and tag 16 is field 2 as a varint
            // (2 << 3 | 0). A field 2 that arrives length-delimited would be tag 18, so it is
            // skipped.
            case 10: Channel = input.ReadString(); break;
            case 16: StateType = (AD_TYPE)input.ReadEnum(); break;
            case 24: Type = input.ReadUInt32(); break;
            case 32: Time = input.ReadUInt32(); break;
            case 40: Interval = input.ReadUInt32(); break;
            default: input.SkipLastField(); break;
        }
    }
}
