/// <summary>
/// Values of the "type" entry of multiplayer packets.
/// </summary>
public static class PacketType
{
	public const int PacketLevel = 1;
	public const int PacketHintRequest = 2;
	public const int PacketHintResponce = 3;
	public const int PacketHintClose = 4;
	public const int PacketGameFinished = 5;
}
