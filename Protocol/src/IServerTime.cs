/// <summary>
/// The server's clock as ServerTime keeps it.
/// </summary>
public interface IServerTime
{
	float Time { get; }
	long TimeMillis { get; }
	float Latency { get; }
}
