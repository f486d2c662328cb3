/*
 * Implements the client side of the time service. Function id 0 is a server-pushed SetOrigin event
 * forwarded to Listener. Function id 1 is the Sync request, whose reply returns under the same id
 * and resolves the Rpc_Sync found by rpc id. Status-0 replies carry the server time as a long, and
 * status 255 fails the rpc with the remote reason.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Igor;


namespace Protocol
{
public class ServiceTime : Service, IServiceTime
{
   
   public ServiceTime(byte serviceId, ISender sender) : base(serviceId, sender) { 
	}

	public IServiceTimeListener Listener { get; set;}

	/// <summary>
	/// The time is read before the Listener check, so the payload is consumed even when there is no
	/// listener.
	/// </summary>
	void Recv_SetOrigin(BinaryReader r) {
		var originTime = Read.Long(r);
		if (Listener != null) {
			Listener.SetOrigin(originTime);
		} else { 
			_UnhandledRecv("SetOrigin");
		}
	}
	
	public IRpc_Sync Sync() {
		var rpc = _CreateRpc<Rpc_Sync>();
		var _writer = _BeginSend();
		_writer.Write((byte)1);
		_writer.Write(rpc._Id);
		_Send();
		return rpc;
	}
	
	void Recv_Sync(BinaryReader r) {
		var rpcId = r.ReadUInt16();
		var status = r.ReadByte();
		switch(status) {
			case 0:
			{
				var serverTime = Read.Long(r);
				_FindRpc<Rpc_Sync>(rpcId)._Success(serverTime);
				break;
			}
			case 255:
			{
				var reason = r.ReadString();
				_FindRpc(rpcId)._Fail(new UnknownRemoteException(reason));
				break;
			}
		}
	}
	
	
	public override void _Recv(BinaryReader r) {
		var functionId = r.ReadByte();
		switch(functionId) {
			case 0: Recv_SetOrigin(r); break;
			case 1: Recv_Sync(r); break;
			default: throw new UnknownServiceFunctionException(functionId); 
		}
	}

	
	public class Rpc_Sync 
		: Rpc
		, IRpc
		, IRpc_Sync {

		public long ServerTime { get; private set; }

		public void _Success(long serverTime) {
			this.ServerTime = serverTime;
			Ready = true;
		}

		IEnumerator IRpc.Wait()
		{
			return Wait();
		}
		void IRpc.Check()
		{
			Check();
		}
		bool IRpc.Ready
		{
			get { return Ready; }
		}
	}

	public interface IRpc_Sync : IRpc {
		long ServerTime { get; }
	}


}


} // namespace
