/*
 * Client side of a login service. Login encodes a request into the send buffer and returns a
 * pending call object. _Recv later decodes the reply and completes that object. A request is
 * function id 0, then the call's id, the account and the auth string. The reply echoes the call id
 * so that _FindRpc can find the matching object. A success fills Rpc_Login through _Success, and
 * an error reaches it as an exception through _Fail.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using Igor;

namespace Protocol
{
	public class ServiceLogin : Service, IServiceLogin
	{

		#region User Code (Base) BEGIN
		#endregion User Code (Base) END

		public ServiceLogin(byte serviceId, ISender sender) : base(serviceId, sender)
		{
		}

		public IServiceLoginListener Listener { get; set; }


		// function Login
		public IRpc_Login Login(Account account, string auth)
		{
			#region User Code (Login) BEGIN
			#endregion User Code (Login) END

			// The call object is created before anything is written, so its _Id can go into the
			// request and be looked up again when the reply comes back.
			Rpc_Login _rpc = _CreateRpc<Rpc_Login>();

			var w = _BeginSend();
			w.Write((byte)0); // function id
			w.Write(_rpc._Id); // rpc id
			// The null checks run after _BeginSend and the ids are written. A null account or auth
			// therefore throws with the request half built, and _Send is not reached.
			if(account != null) Write.Writable(w, account);
			else throw new ArgumentNullException("account");
			if(auth != null) Write.String(w, auth);
			else throw new ArgumentNullException("auth");
			_Send();

			#region User Code (Login) BEGIN
			#endregion User Code (Login) END

			return _rpc;
		}

		public class Rpc_Login : Rpc, IRpc, IRpc_Login
		{
			#region User Code (Base) BEGIN
			#endregion User Code (Base) END

			public Rpc_Login()
			{
				#region User Code (Rpc_Login BeforeConstructors) BEGIN
				#endregion User Code (Rpc_Login BeforeConstructors) END

				#region User Code (Rpc_Login BetweenConstructors) BEGIN
				#endregion User Code (Rpc_Login BetweenConstructors) END

				#region User Code (Rpc_Login) BEGIN
				#endregion User Code (Rpc_Login) END
			}

			// The RPC completed successfully
			public uint Id { get; private set; }
			public bool IsNew { get; private set; }
			#region User Code (Rpc_Login other) BEGIN
			#endregion User Code (Rpc_Login other) END

			#region User Code (Rpc_Login Success) BEGIN
			#endregion User Code (Rpc_Login Success) END
			/// <summary>
			/// Id and IsNew are stored before Ready is set, so a caller that sees Ready finds both
			/// results already in place.
			/// </summary>
			public void _Success(uint id, bool isNew)
			{
				#region User Code (Rpc_Login Success.Body) BEGIN
				#endregion User Code (Rpc_Login Success.Body) END

				Id = id;
				IsNew = isNew;
				Ready = true;
			}
			/// <summary>
			/// These explicit IRpc members forward to Wait, Check and Ready on the Rpc base class.
			/// </summary>
			IEnumerator IRpc.Wait() { return Wait(); }
			void IRpc.Check() { Check(); }
			bool IRpc.Ready { get { return Ready; } }
		}

		public interface IRpc_Login : IRpc
		{
			uint Id { get; }
			bool IsNew { get; }
			#region User Code (IRpc_Login other) BEGIN
			#endregion User Code (IRpc_Login other) END
		}

		#region User Code (Recv_Login) BEGIN
		#endregion User Code (Recv_Login) END
		private void Recv_Login(BinaryReader r)
		{
			// Each reply starts with the call id, read as UInt16, and a status byte: 0 for
			// success, 1 for ELoginFailed, 255 for an unknown remote error. Any other status
			// matches no case, and the rest of the reply is left unread.
			UInt16 _rpcId = r.ReadUInt16();
			Byte _type = r.ReadByte();

			switch(_type)
			{
				case 0:
				{
					#region User Code (Recv pre id) BEGIN
					#endregion User Code (Recv pre id) END
					uint id = Read.UInt(r);
					#region User Code (Recv pre isNew) BEGIN
					#endregion User Code (Recv pre isNew) END
					bool isNew = Read.Bool(r);
					#region User Code (Recv before) BEGIN
					#endregion User Code (Recv before) END

					Rpc_Login rpc = _FindRpc<Rpc_Login>(_rpcId);

					rpc._Success(id, isNew);
					#region User Code (Recv after) BEGIN
					#endregion User Code (Recv after) END
					break;
				}

				case 1:
				case 255:
				{
					Exception exception;

					if(_type == 1)
					{
						#region User Code (Recv pre ELoginFailed reason) BEGIN
						#endregion User Code (Recv pre ELoginFailed reason) END
						// The ELoginFailed value is read as a message body and then used directly
						// as the exception passed to _Fail.
						ELoginFailed reason = Read.Readable<ELoginFailed>(r);
						#region User Code (Recv post ELoginFailed reason) BEGIN
						#endregion User Code (Recv post ELoginFailed reason) END

						exception = reason;
					}
					else
					{
						#region User Code (Recv pre UnknownRemoteException msg) BEGIN
						#endregion User Code (Recv pre UnknownRemoteException msg) END
						// This is BinaryReader's own length-prefixed string, not Read.String.
						string msg = r.ReadString();
						#region User Code (Recv post UnknownRemoteException msg) BEGIN
						#endregion User Code (Recv post UnknownRemoteException msg) END

						exception = new UnknownRemoteException(msg);
					}

					_FindRpc(_rpcId)._Fail(exception);
					break;
				}
			}
		}
		public override void _Recv(BinaryReader r)
		{
			// Only function 0 has a handler here. Any other id throws
			// UnknownServiceFunctionException.
			Byte _functionId = r.ReadByte();

			switch(_functionId)
			{
				
				case 0: Recv_Login(r); break;
				default: throw new UnknownServiceFunctionException(_functionId);
			}
		}

		#region User Code (Additional functions) BEGIN
		#endregion User Code (Additional functions) END
	}
}
