/*
 * Gives hand-written messages the rest of IMessage<T> by working on their encoded bytes.
 * Subclasses supply WriteTo and ReadField. Size, merging, cloning, equality and hashing all
 * serialize through WriteTo and, where needed, read back through ReadField.
 */
using Google.Protobuf;
using Google.Protobuf.Reflection;
using System;
using System.IO;

/// <summary>
/// 手写的protobuf消息：子类只写自己字段的读写，其余按字节完成
/// </summary>
public abstract class ProtoMessage<T> : IMessage<T> where T : ProtoMessage<T>, new()
{
    public static MessageParser<T> Parser { get; } = new MessageParser<T>(() => new T());

    public MessageDescriptor Descriptor => null;

    public abstract void WriteTo(CodedOutputStream output);

    /// <summary>
    /// 读一个字段；不认识的字段跳过
    /// </summary>
    protected abstract void ReadField(CodedInputStream input, uint tag);

    public void MergeFrom(CodedInputStream input)
    {
        uint tag;
        while ((tag = input.ReadTag()) != 0)
        {
            ReadField(input, tag);
        }
    }

    /// <summary>
    /// Merging encodes the other message and reads it in, so the fields it writes overwrite these,
    /// and its default fields leave these unchanged.
    /// </summary>
    public void MergeFrom(T message) => MergeFrom(new CodedInputStream(message.Bytes()));

    public int CalculateSize() => Bytes().Length;

    byte[] Bytes()
    {
        MemoryStream stream = new MemoryStream();
        CodedOutputStream output = new CodedOutputStream(stream);
        WriteTo(output);
        output.Flush();
        return stream.ToArray();
    }

    public T Clone()
    {
        T copy = new T();
        copy.MergeFrom((T)this);
        return copy;
    }

    /// <summary>
    /// Equality is byte equality of the encodings, so a field set to its default equals one never
    /// set, since neither is written.
    /// </summary>
    public bool Equals(T other) => other != null && Bytes().AsSpan().SequenceEqual(other.Bytes());

    public override bool Equals(object other) => Equals(other as T);

    public override int GetHashCode() => Convert.ToBase64String(Bytes()).GetHashCode();
}
