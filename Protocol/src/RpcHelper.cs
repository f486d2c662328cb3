/*
 * Coroutine extensions that poll an IRpc on each step until it is Ready. They then call Check,
 * which rethrows a failed reply, and route the outcome to callbacks. OnFail runs its handler and
 * rethrows; OnSuccess and Track let the exception propagate; OnRespond swallows it after calling
 * the optional onFail.
 */
using System.Collections;
using System;
using Igor;

public static class RpcHelper {
    public static IEnumerator OnFail(this IRpc rpc, Action<Exception> onFail){
        while (!rpc.Ready)
            yield return 0;
        try{
            rpc.Check();
        } catch (Exception e) {
            onFail(e);
            throw e;
        }
    }

    public static IEnumerator OnFail(this IRpc rpc, Action onFail){
        // Adapts a parameterless handler by discarding the exception.
        return rpc.OnFail(_ => onFail());
    }

    public static IEnumerator OnSuccess(this IRpc rpc, Action onSuccess){
        while (!rpc.Ready)
            yield return 0;
        try{
            rpc.Check();
            onSuccess();
        } catch (Exception e) {
            throw e;
        }
    }

    /// <summary>
    /// This generic overload passes the rpc back typed as R, so the handler can read its result
    /// properties without a cast.
    /// </summary>
    public static IEnumerator OnSuccess<R>(this R rpc, Action<R> onSuccess)
    where R : IRpc{
        while (!rpc.Ready)
            yield return 0;
        try{
            rpc.Check();
            onSuccess(rpc);
        } catch (Exception e) {
            throw e;
        }
    }

    public static IEnumerator Track(this IRpc rpc){
        while (!rpc.Ready)
            yield return 0;
        try{
            rpc.Check();
        } catch (Exception e) {
            throw e;
        }
    }

    public static IEnumerator OnRespond(this IRpc rpc, Action onSuccess, Action<Exception> onFail = null){
        while (!rpc.Ready)
            yield return 0;
        try{
            rpc.Check();
            if (onSuccess != null)
                onSuccess();
        } catch (Exception e) {
            if (onFail != null)
                onFail(e);
        }
    }
}
