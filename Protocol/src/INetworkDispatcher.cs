/*
 * The four game-server services that one connection exposes to callers.
 */
using Protocol;

public interface INetworkDispatcher
{
	IServiceLogin ServiceLogin { get; }
	IServicePlayer ServicePlayer { get; }
	IServiceRoom ServiceRoom { get; }
	IServiceTime ServiceTime { get; }
}
