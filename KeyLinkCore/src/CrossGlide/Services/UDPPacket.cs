/*
 * Describes one UDP message: a type tag from the enum below, a numeric id and a text body.
 */
namespace KeyLinkCore.CrossGlide.Services;

public class UDPPacket
{
    public UDPPacketType Type { get; set; }
    public int Id { get; set; }
    public string Message { get; set; }
}


public enum UDPPacketType
{
    AccessIPRange,
    AccessIPResult,
    Device,
}
