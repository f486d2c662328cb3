// Stand-in for the Igor protocol runtime: services, rpcs and the sender they write to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Igor
{
	public interface ISender
	{
		void Send(byte serviceId, byte[] data);
	}

	public interface IRpc
	{
		bool Ready { get; }
		IEnumerator Wait();
		void Check();
	}

	public class Rpc
	{
		public ushort _Id;
		Exception failure;

		public bool Ready { get; protected set; }

		public void _Fail(Exception exception)
		{
			failure = exception;
			Ready = true;
		}

		public IEnumerator Wait()
		{
			while (!Ready)
				yield return null;
		}

		public void Check()
		{
			if (failure != null)
				throw failure;
		}
	}

	public abstract class Service
	{
		readonly byte serviceId;
		readonly ISender sender;
		readonly Dictionary<ushort, Rpc> rpcs = new Dictionary<ushort, Rpc>();
		ushort nextRpcId;
		MemoryStream sending;

		protected Service(byte serviceId, ISender sender)
		{
			this.serviceId = serviceId;
			this.sender = sender;
		}

		public abstract void _Recv(BinaryReader r);

		protected T _CreateRpc<T>() where T : Rpc, new()
		{
			T rpc = new T();
			do
				rpc._Id = ++nextRpcId;
			while (rpcs.ContainsKey(rpc._Id));
			rpcs[rpc._Id] = rpc;
			return rpc;
		}

		protected Rpc _FindRpc(ushort id)
		{
			Rpc rpc;
			if (!rpcs.TryGetValue(id, out rpc))
				throw new InvalidDataException("No rpc with id " + id);
			rpcs.Remove(id);
			return rpc;
		}

		protected T _FindRpc<T>(ushort id) where T : Rpc
		{
			return (T)_FindRpc(id);
		}

		protected BinaryWriter _BeginSend()
		{
			sending = new MemoryStream();
			return new BinaryWriter(sending);
		}

		protected void _Send()
		{
			sender.Send(serviceId, sending.ToArray());
			sending = null;
		}

		protected void _UnhandledRecv(string name)
		{
			UnityEngine.Debug.LogWarning("Igor: no listener for " + GetType().Name + "." + name);
		}
	}

	public class UnknownRemoteException : Exception
	{
		public UnknownRemoteException(string message) : base(message) { }
	}

	public class UnknownServiceFunctionException : Exception
	{
		public UnknownServiceFunctionException(byte functionId) : base("Unknown service function " + functionId) { }
	}
}
