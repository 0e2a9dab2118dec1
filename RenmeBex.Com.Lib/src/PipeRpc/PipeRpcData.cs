/*
 * Wire envelope sent as one JSON line, carrying a protocol type and a separately serialized JSON
 * payload in Data.
 */
using RenmeBex.Com.Lib.PipeRpc.Protocol;

namespace RenmeBex.Com.Lib.PipeRpc;

public class PipeRpcData
{
    public string Data { get; set; } = string.Empty;
    public PipeRpcProtocolType ProtocolType { get; set; }

    public static PipeRpcData Get(PipeRpcProtocolType type, object data)
    {
        return new PipeRpcData
        {
            ProtocolType = type,
            Data = Extension.JsonSerialize(data),
        };
    }
}
