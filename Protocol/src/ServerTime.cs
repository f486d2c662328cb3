/*
 * Keeps an estimate of server time on the client. SetOrigin, received as the time service's
 * listener, seeds an offset from the local clock, and a repeating coroutine then refines that
 * offset from Sync round trips. TimeMillis adds the offset plus LagCompensation to the local
 * millisecond clock.
 */
using System.Collections;
using UnityEngine;
using System.Linq;
using Igor;

public class ServerTime : Singleton<IServerTime>, Protocol.IServiceTimeListener, IServerTime
{
    public const float Sec2Millis = 1000;
    public const float Millis2Sec = .001f;

    [SerializeField]
    private int lagCompensation;
    public int SyncStepCount = 3;
    public int SyncInterval = 10;
    private long syncDelta = 0;
    private long latency = 0;

    public int LagCompensation {
        get { return lagCompensation; }
        set { lagCompensation = value; }
    }

    void Start(){
        Singleton<INetworkDispatcher>.Instance.ServiceTime.Listener = this;
    }

    /// <summary>
    /// Clears the listener only if it still points to this instance, so a newer instance's
    /// registration is left alone.
    /// </summary>
    protected override void Shutdown() {
        if (Singleton<INetworkDispatcher>.Instance != null)
        if (Singleton<INetworkDispatcher>.Instance.ServiceTime.Listener == this)
            Singleton<INetworkDispatcher>.Instance.ServiceTime.Listener = null;
    }

    public void SetOrigin(long currentServerTime)
    {
		syncDelta = currentServerTime - ClientMillis;
        StartSync();
    }

    public void StartSync()
    {
        StartCoroutine(Sync());
    }

    public float Latency { get { return latency; } }

    public float Time { get { return TimeMillis * Millis2Sec; } }

    public long TimeMillis { get { return ClientMillis + ShiftMillis; } }

    /// <summary>
    /// Example: syncDelta 5000 and LagCompensation 0 give a shift of 5000 ms; syncDelta is already
    /// measured against the round trip's midpoint.
    /// </summary>
    public long ShiftMillis { get { return syncDelta + LagCompensation; } }

    public float Shift { get { return ShiftMillis * Millis2Sec; } }

    private long ClientMillis { get { return (long)(UnityEngine.Time.realtimeSinceStartup * ServerTime.Sec2Millis); } }

	private IEnumerator Sync() 
	{
        // SyncStepCount must be at least 1, since Average throws on an empty array.
        long[] syncDeltas = new long[SyncStepCount];
        long[] latencies = new long[SyncStepCount];
        while (true) {
            for (int step = 0; step < SyncStepCount; step++) 
            {
                long sendTime = ClientMillis;
                var rpc = Singleton<INetworkDispatcher>.Instance.ServiceTime.Sync();
                yield return StartCoroutine(rpc.Wait());
                rpc.Check();
                long stepLatency = ClientMillis - sendTime;
                // Example: a sendTime of 1000 and a reply at 1200 give a latency of 200 and a
                // midpoint of 1100; a server time of 6100 then gives a delta of 5000.
                long stepClientTime = sendTime + stepLatency / 2;
                long stepSyncDelta = rpc.ServerTime - stepClientTime;
                syncDeltas[step] = stepSyncDelta;
                latencies[step] = stepLatency;
            }
            // Each round replaces the offset with the mean of its samples, truncated to whole
            // milliseconds, and then waits SyncInterval seconds.
            syncDelta = (long)syncDeltas.Average();
            latency = (long)latencies.Average();
            yield return new WaitForSeconds(SyncInterval);
        }
	}
}
