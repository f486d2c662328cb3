/*
 * Client side of a player service that sends ten kinds of request and receives both call replies
 * and events pushed by the server. Each outgoing method opens the buffer with _BeginSend, writes a
 * function id byte and its arguments, and flushes with _Send. GetData, GetValue, FindPlayer,
 * GetAccount, GetPlayerValue and GetFriends first create an Rpc object, write its id after the
 * function id, and return that object to the caller. SetValue, AddFriend, DelFriend and
 * PlayerMessage write no call id and get no reply. _Recv dispatches on the incoming function id.
 * Reply handlers find the Rpc by its call id and call _Success or _Fail, while handlers 10 and 11
 * forward events to Listener.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using Igor;

namespace Protocol
{
	public class ServicePlayer : Service, IServicePlayer
	{

		#region User Code (Base) BEGIN
		#endregion User Code (Base) END

		public ServicePlayer(byte serviceId, ISender sender) : base(serviceId, sender)
		{
		}

		/// <summary>
		/// Receives the FriendOnlineStatus and PlayerMessage events. While it is null, those events
		/// go to _UnhandledRecv instead.
		/// </summary>
		public IServicePlayerListener Listener { get; set; }


		// function GetData
		public IRpc_GetData GetData()
		{
			#region User Code (GetData) BEGIN
			#endregion User Code (GetData) END

			// The Rpc is created first so its _Id can be written into the request. Recv_GetData
			// uses that id to find this object again.
			Rpc_GetData _rpc = _CreateRpc<Rpc_GetData>();

			var w = _BeginSend();
			w.Write((byte)0); // function id
			w.Write(_rpc._Id); // rpc id
			// GetData carries no arguments: the request is only the function id 0 and the call id.
			_Send();

			#region User Code (GetData) BEGIN
			#endregion User Code (GetData) END

			return _rpc;
		}

		/// <summary>
		/// Pending result of GetData. Data stays null until _Success runs.
		/// </summary>
		public class Rpc_GetData : Rpc, IRpc, IRpc_GetData
		{
			#region User Code (Base) BEGIN
			#endregion User Code (Base) END

			public Rpc_GetData()
			{
				#region User Code (Rpc_GetData BeforeConstructors) BEGIN
				#endregion User Code (Rpc_GetData BeforeConstructors) END

				#region User Code (Rpc_GetData BetweenConstructors) BEGIN
				#endregion User Code (Rpc_GetData BetweenConstructors) END

				#region User Code (Rpc_GetData) BEGIN
				#endregion User Code (Rpc_GetData) END
			}

			// The RPC completed successfully
			public Dictionary<string, string> Data { get; private set; }
			#region User Code (Rpc_GetData other) BEGIN
			#endregion User Code (Rpc_GetData other) END

			#region User Code (Rpc_GetData Success) BEGIN
			#endregion User Code (Rpc_GetData Success) END
			/// <summary>
			/// Called from Recv_GetData once a status-0 reply has been decoded.
			/// </summary>
			public void _Success(Dictionary<string, string> data)
			{
				#region User Code (Rpc_GetData Success.Body) BEGIN
				#endregion User Code (Rpc_GetData Success.Body) END

				Data = data;
				// Ready is raised only after Data is stored, so a caller that checks Ready finds
				// Data already assigned.
				Ready = true;
			}
			/// <summary>
			/// These explicit IRpc members forward to Wait, Check and Ready on the Rpc base class.
			/// The same pattern repeats in every Rpc class below.
			/// </summary>
			IEnumerator IRpc.Wait() { return Wait(); }
			void IRpc.Check() { Check(); }
			bool IRpc.Ready { get { return Ready; } }
		}

		public interface IRpc_GetData : IRpc
		{
			Dictionary<string, string> Data { get; }
			#region User Code (IRpc_GetData other) BEGIN
			#endregion User Code (IRpc_GetData other) END
		}

		#region User Code (Recv_GetData) BEGIN
		#endregion User Code (Recv_GetData) END
		private void Recv_GetData(BinaryReader r)
		{
			// Every reply handler in this class reads the same header: the call id as UInt16, then
			// a status byte. Status 0 is success and status 255 is an UnknownRemoteException. No
			// handler here has a status 1 case. Any other status is ignored and its body is left
			// unread.
			UInt16 _rpcId = r.ReadUInt16();
			Byte _type = r.ReadByte();

			switch(_type)
			{
				case 0:
				{
					#region User Code (Recv pre data) BEGIN
					#endregion User Code (Recv pre data) END
					// Read.Dict takes one reader for keys and one for values, and returns a
					// function that is then applied to r.
					Dictionary<string, string> data = Read.Dict<string, string>(Read.String, Read.String)(r);
					#region User Code (Recv post data) BEGIN
					#endregion User Code (Recv post data) END
					#region User Code (Recv before) BEGIN
					#endregion User Code (Recv before) END

					Rpc_GetData rpc = _FindRpc<Rpc_GetData>(_rpcId);

					rpc._Success(data);
					#region User Code (Recv after) BEGIN
					#endregion User Code (Recv after) END
					break;
				}

				case 255:
				{
					Exception exception;

					{
						#region User Code (Recv pre UnknownRemoteException msg) BEGIN
						#endregion User Code (Recv pre UnknownRemoteException msg) END
						// The error text is BinaryReader's own length-prefixed string, as in every
						// 255 branch of this class.
						string msg = r.ReadString();
						#region User Code (Recv post UnknownRemoteException msg) BEGIN
						#endregion User Code (Recv post UnknownRemoteException msg) END

						exception = new UnknownRemoteException(msg);
					}

					// The untyped _FindRpc is enough here, because failing a call needs no result
					// fields.
					_FindRpc(_rpcId)._Fail(exception);
					break;
				}
			}
		}


		// function GetValue
		public IRpc_GetValue GetValue(string key)
		{
			#region User Code (GetValue) BEGIN
			#endregion User Code (GetValue) END

			// GetValue uses function id 1. The id byte must match case 1 in _Recv for the reply to
			// reach Recv_GetValue.
			Rpc_GetValue _rpc = _CreateRpc<Rpc_GetValue>();

			var w = _BeginSend();
			w.Write((byte)1); // function id
			w.Write(_rpc._Id); // rpc id
			// A null key throws only after _BeginSend and the ids have been written, so the partly
			// built request is never passed to _Send.
			if(key != null) Write.String(w, key);
			else throw new ArgumentNullException("key");
			_Send();

			#region User Code (GetValue) BEGIN
			#endregion User Code (GetValue) END

			return _rpc;
		}

		public class Rpc_GetValue : Rpc, IRpc, IRpc_GetValue
		{
			#region User Code (Base) BEGIN
			#endregion User Code (Base) END

			public Rpc_GetValue()
			{
				#region User Code (Rpc_GetValue BeforeConstructors) BEGIN
				#endregion User Code (Rpc_GetValue BeforeConstructors) END

				#region User Code (Rpc_GetValue BetweenConstructors) BEGIN
				#endregion User Code (Rpc_GetValue BetweenConstructors) END

				#region User Code (Rpc_GetValue) BEGIN
				#endregion User Code (Rpc_GetValue) END
			}

			// The RPC completed successfully
			public string Value { get; private set; }
			#region User Code (Rpc_GetValue other) BEGIN
			#endregion User Code (Rpc_GetValue other) END

			#region User Code (Rpc_GetValue Success) BEGIN
			#endregion User Code (Rpc_GetValue Success) END
			/// <summary>
			/// value may be null, because Recv_GetValue reads it as an optional string.
			/// </summary>
			public void _Success(string value)
			{
				#region User Code (Rpc_GetValue Success.Body) BEGIN
				#endregion User Code (Rpc_GetValue Success.Body) END

				Value = value;
				Ready = true;
			}
			IEnumerator IRpc.Wait() { return Wait(); }
			void IRpc.Check() { Check(); }
			bool IRpc.Ready { get { return Ready; } }
		}

		public interface IRpc_GetValue : IRpc
		{
			string Value { get; }
			#region User Code (IRpc_GetValue other) BEGIN
			#endregion User Code (IRpc_GetValue other) END
		}

		#region User Code (Recv_GetValue) BEGIN
		#endregion User Code (Recv_GetValue) END
		private void Recv_GetValue(BinaryReader r)
		{
			UInt16 _rpcId = r.ReadUInt16();
			Byte _type = r.ReadByte();

			switch(_type)
			{
				case 0:
				{
					#region User Code (Recv pre value) BEGIN
					#endregion User Code (Recv pre value) END
					// The value is optional on the wire, so a successful reply can still leave
					// Value null, even though the key that was sent could not be null.
					string value = Read.Optional<string>(Read.String)(r);
					#region User Code (Recv post value) BEGIN
					#endregion User Code (Recv post value) END
					#region User Code (Recv before) BEGIN
					#endregion User Code (Recv before) END

					Rpc_GetValue rpc = _FindRpc<Rpc_GetValue>(_rpcId);

					rpc._Success(value);
					#region User Code (Recv after) BEGIN
					#endregion User Code (Recv after) END
					break;
				}

				case 255:
				{
					Exception exception;

					{
						#region User Code (Recv pre UnknownRemoteException msg) BEGIN
						#endregion User Code (Recv pre UnknownRemoteException msg) END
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


		// function SetValue
		public void SetValue(string key, string value)
		{
			#region User Code (SetValue) BEGIN
			#endregion User Code (SetValue) END

			// SetValue is one-way: it creates no Rpc and writes no call id. _Recv has no case 2,
			// so nothing reports back whether the set took effect.
			var w = _BeginSend();
			w.Write((byte)2); // function id
			if(key != null) Write.String(w, key);
			else throw new ArgumentNullException("key");
			// Both key and value must be non-null. Each check throws before _Send, after the
			// function id is already written.
			if(value != null) Write.String(w, value);
			else throw new ArgumentNullException("value");
			_Send();

			#region User Code (SetValue) BEGIN
			#endregion User Code (SetValue) END
		}


		// function FindPlayer
		public IRpc_FindPlayer FindPlayer(Account account)
		{
			#region User Code (FindPlayer) BEGIN
			#endregion User Code (FindPlayer) END

			// FindPlayer uses function id 3, which matches case 3 in _Recv.
			Rpc_FindPlayer _rpc = _CreateRpc<Rpc_FindPlayer>();

			var w = _BeginSend();
			w.Write((byte)3); // function id
			w.Write(_rpc._Id); // rpc id
			// A null account throws ArgumentNullException, and _Send is not reached.
			if(account != null) Write.Writable(w, account);
			else throw new ArgumentNullException("account");
			_Send();

			#region User Code (FindPlayer) BEGIN
			#endregion User Code (FindPlayer) END

			return _rpc;
		}

		public class Rpc_FindPlayer : Rpc, IRpc, IRpc_FindPlayer
		{
			#region User Code (Base) BEGIN
			#endregion User Code (Base) END

			public Rpc_FindPlayer()
			{
				#region User Code (Rpc_FindPlayer BeforeConstructors) BEGIN
				#endregion User Code (Rpc_FindPlayer BeforeConstructors) END

				#region User Code (Rpc_FindPlayer BetweenConstructors) BEGIN
				#endregion User Code (Rpc_FindPlayer BetweenConstructors) END

				#region User Code (Rpc_FindPlayer) BEGIN
				#endregion User Code (Rpc_FindPlayer) END
			}

			// The RPC completed successfully
			public uint? Id { get; private set; }
			#region User Code (Rpc_FindPlayer other) BEGIN
			#endregion User Code (Rpc_FindPlayer other) END

			#region User Code (Rpc_FindPlayer Success) BEGIN
			#endregion User Code (Rpc_FindPlayer Success) END
			/// <summary>
			/// id is a nullable uint. A null id is still a successful result and still sets Ready.
			/// </summary>
			public void _Success(uint? id)
			{
				#region User Code (Rpc_FindPlayer Success.Body) BEGIN
				#endregion User Code (Rpc_FindPlayer Success.Body) END

				Id = id;
				Ready = true;
			}
			IEnumerator IRpc.Wait() { return Wait(); }
			void IRpc.Check() { Check(); }
			bool IRpc.Ready { get { return Ready; } }
		}

		public interface IRpc_FindPlayer : IRpc
		{
			uint? Id { get; }
			#region User Code (IRpc_FindPlayer other) BEGIN
			#endregion User Code (IRpc_FindPlayer other) END
		}

		#region User Code (Recv_FindPlayer) BEGIN
		#endregion User Code (Recv_FindPlayer) END
		private void Recv_FindPlayer(BinaryReader r)
		{
			UInt16 _rpcId = r.ReadUInt16();
			Byte _type = r.ReadByte();

			switch(_type)
			{
				case 0:
				{
					#region User Code (Recv pre id) BEGIN
					#endregion User Code (Recv pre id) END
					// OptionalValue is used for a value type. It yields a uint? that is null when
					// the reply marks the id as absent.
					uint? id = Read.OptionalValue<uint>(Read.UInt)(r);
					#region User Code (Recv post id) BEGIN
					#endregion User Code (Recv post id) END
					#region User Code (Recv before) BEGIN
					#endregion User Code (Recv before) END

					Rpc_FindPlayer rpc = _FindRpc<Rpc_FindPlayer>(_rpcId);

					rpc._Success(id);
					#region User Code (Recv after) BEGIN
					#endregion User Code (Recv after) END
					break;
				}

				case 255:
				{
					Exception exception;

					{
						#region User Code (Recv pre UnknownRemoteException msg) BEGIN
						#endregion User Code (Recv pre UnknownRemoteException msg) END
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


		// function GetAccount
		public IRpc_GetAccount GetAccount(uint id)
		{
			#region User Code (GetAccount) BEGIN
			#endregion User Code (GetAccount) END

			// GetAccount uses function id 4, which matches case 4 in _Recv.
			Rpc_GetAccount _rpc = _CreateRpc<Rpc_GetAccount>();

			var w = _BeginSend();
			w.Write((byte)4); // function id
			w.Write(_rpc._Id); // rpc id
			// id is a plain uint, so there is no null check. Every value, 0 included, is sent as
			// given.
			Write.UInt(w, id);
			_Send();

			#region User Code (GetAccount) BEGIN
			#endregion User Code (GetAccount) END

			return _rpc;
		}

		public class Rpc_GetAccount : Rpc, IRpc, IRpc_GetAccount
		{
			#region User Code (Base) BEGIN
			#endregion User Code (Base) END

			public Rpc_GetAccount()
			{
				#region User Code (Rpc_GetAccount BeforeConstructors) BEGIN
				#endregion User Code (Rpc_GetAccount BeforeConstructors) END

				#region User Code (Rpc_GetAccount BetweenConstructors) BEGIN
				#endregion User Code (Rpc_GetAccount BetweenConstructors) END

				#region User Code (Rpc_GetAccount) BEGIN
				#endregion User Code (Rpc_GetAccount) END
			}

			// The RPC completed successfully
			public Account Account { get; private set; }
			#region User Code (Rpc_GetAccount other) BEGIN
			#endregion User Code (Rpc_GetAccount other) END

			#region User Code (Rpc_GetAccount Success) BEGIN
			#endregion User Code (Rpc_GetAccount Success) END
			/// <summary>
			/// account may be null, because Recv_GetAccount reads it as an optional field.
			/// this.Account names the property, since the class Account has the same name.
			/// </summary>
			public void _Success(Account account)
			{
				#region User Code (Rpc_GetAccount Success.Body) BEGIN
				#endregion User Code (Rpc_GetAccount Success.Body) END

				this.Account = account;
				Ready = true;
			}
			IEnumerator IRpc.Wait() { return Wait(); }
			void IRpc.Check() { Check(); }
			bool IRpc.Ready { get { return Ready; } }
		}

		public interface IRpc_GetAccount : IRpc
		{
			Account Account { get; }
			#region User Code (IRpc_GetAccount other) BEGIN
			#endregion User Code (IRpc_GetAccount other) END
		}

		#region User Code (Recv_GetAccount) BEGIN
		#endregion User Code (Recv_GetAccount) END
		private void Recv_GetAccount(BinaryReader r)
		{
			UInt16 _rpcId = r.ReadUInt16();
			Byte _type = r.ReadByte();

			switch(_type)
			{
				case 0:
				{
					#region User Code (Recv pre account) BEGIN
					#endregion User Code (Recv pre account) END
					// The account is optional and each present value is read through
					// Read.Readable. A successful reply may therefore still leave Account null.
					Account account = Read.Optional<Account>(Read.Readable<Account>)(r);
					#region User Code (Recv post account) BEGIN
					#endregion User Code (Recv post account) END
					#region User Code (Recv before) BEGIN
					#endregion User Code (Recv before) END

					Rpc_GetAccount rpc = _FindRpc<Rpc_GetAccount>(_rpcId);

					rpc._Success(account);
					#region User Code (Recv after) BEGIN
					#endregion User Code (Recv after) END
					break;
				}

				case 255:
				{
					Exception exception;

					{
						#region User Code (Recv pre UnknownRemoteException msg) BEGIN
						#endregion User Code (Recv pre UnknownRemoteException msg) END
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


		// function GetPlayerValue
		public IRpc_GetPlayerValue GetPlayerValue(uint id, string key)
		{
			#region User Code (GetPlayerValue) BEGIN
			#endregion User Code (GetPlayerValue) END

			// GetPlayerValue uses function id 5, which matches case 5 in _Recv.
			Rpc_GetPlayerValue _rpc = _CreateRpc<Rpc_GetPlayerValue>();

			var w = _BeginSend();
			w.Write((byte)5); // function id
			w.Write(_rpc._Id); // rpc id
			// The request layout for function 5 is the call id, then id, then key. Only key is
			// checked for null.
			Write.UInt(w, id);
			if(key != null) Write.String(w, key);
			else throw new ArgumentNullException("key");
			_Send();

			#region User Code (GetPlayerValue) BEGIN
			#endregion User Code (GetPlayerValue) END

			return _rpc;
		}

		public class Rpc_GetPlayerValue : Rpc, IRpc, IRpc_GetPlayerValue
		{
			#region User Code (Base) BEGIN
			#endregion User Code (Base) END

			public Rpc_GetPlayerValue()
			{
				#region User Code (Rpc_GetPlayerValue BeforeConstructors) BEGIN
				#endregion User Code (Rpc_GetPlayerValue BeforeConstructors) END

				#region User Code (Rpc_GetPlayerValue BetweenConstructors) BEGIN
				#endregion User Code (Rpc_GetPlayerValue BetweenConstructors) END

				#region User Code (Rpc_GetPlayerValue) BEGIN
				#endregion User Code (Rpc_GetPlayerValue) END
			}

			// The RPC completed successfully
			public string Value { get; private set; }
			#region User Code (Rpc_GetPlayerValue other) BEGIN
			#endregion User Code (Rpc_GetPlayerValue other) END

			#region User Code (Rpc_GetPlayerValue Success) BEGIN
			#endregion User Code (Rpc_GetPlayerValue Success) END
			/// <summary>
			/// value may be null, because Recv_GetPlayerValue reads it as an optional string.
			/// </summary>
			public void _Success(string value)
			{
				#region User Code (Rpc_GetPlayerValue Success.Body) BEGIN
				#endregion User Code (Rpc_GetPlayerValue Success.Body) END

				Value = value;
				Ready = true;
			}
			IEnumerator IRpc.Wait() { return Wait(); }
			void IRpc.Check() { Check(); }
			bool IRpc.Ready { get { return Ready; } }
		}

		public interface IRpc_GetPlayerValue : IRpc
		{
			string Value { get; }
			#region User Code (IRpc_GetPlayerValue other) BEGIN
			#endregion User Code (IRpc_GetPlayerValue other) END
		}

		#region User Code (Recv_GetPlayerValue) BEGIN
		#endregion User Code (Recv_GetPlayerValue) END
		private void Recv_GetPlayerValue(BinaryReader r)
		{
			UInt16 _rpcId = r.ReadUInt16();
			Byte _type = r.ReadByte();

			switch(_type)
			{
				case 0:
				{
					#region User Code (Recv pre value) BEGIN
					#endregion User Code (Recv pre value) END
					// This is the same optional string as in Recv_GetValue, so a null Value counts
					// as a successful answer.
					string value = Read.Optional<string>(Read.String)(r);
					#region User Code (Recv post value) BEGIN
					#endregion User Code (Recv post value) END
					#region User Code (Recv before) BEGIN
					#endregion User Code (Recv before) END

					Rpc_GetPlayerValue rpc = _FindRpc<Rpc_GetPlayerValue>(_rpcId);

					rpc._Success(value);
					#region User Code (Recv after) BEGIN
					#endregion User Code (Recv after) END
					break;
				}

				case 255:
				{
					Exception exception;

					{
						#region User Code (Recv pre UnknownRemoteException msg) BEGIN
						#endregion User Code (Recv pre UnknownRemoteException msg) END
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


		// function GetFriends
		public IRpc_GetFriends GetFriends()
		{
			#region User Code (GetFriends) BEGIN
			#endregion User Code (GetFriends) END

			// GetFriends uses function id 6, which matches case 6 in _Recv, and sends no arguments
			// beyond the call id.
			Rpc_GetFriends _rpc = _CreateRpc<Rpc_GetFriends>();

			var w = _BeginSend();
			w.Write((byte)6); // function id
			w.Write(_rpc._Id); // rpc id
			_Send();

			#region User Code (GetFriends) BEGIN
			#endregion User Code (GetFriends) END

			return _rpc;
		}

		public class Rpc_GetFriends : Rpc, IRpc, IRpc_GetFriends
		{
			#region User Code (Base) BEGIN
			#endregion User Code (Base) END

			public Rpc_GetFriends()
			{
				#region User Code (Rpc_GetFriends BeforeConstructors) BEGIN
				#endregion User Code (Rpc_GetFriends BeforeConstructors) END

				#region User Code (Rpc_GetFriends BetweenConstructors) BEGIN
				#endregion User Code (Rpc_GetFriends BetweenConstructors) END

				#region User Code (Rpc_GetFriends) BEGIN
				#endregion User Code (Rpc_GetFriends) END
			}

			// The RPC completed successfully
			public List<uint> Friends { get; private set; }
			#region User Code (Rpc_GetFriends other) BEGIN
			#endregion User Code (Rpc_GetFriends other) END

			#region User Code (Rpc_GetFriends Success) BEGIN
			#endregion User Code (Rpc_GetFriends Success) END
			/// <summary>
			/// friends is stored as received, with no copy made here.
			/// </summary>
			public void _Success(List<uint> friends)
			{
				#region User Code (Rpc_GetFriends Success.Body) BEGIN
				#endregion User Code (Rpc_GetFriends Success.Body) END

				Friends = friends;
				Ready = true;
			}
			IEnumerator IRpc.Wait() { return Wait(); }
			void IRpc.Check() { Check(); }
			bool IRpc.Ready { get { return Ready; } }
		}

		public interface IRpc_GetFriends : IRpc
		{
			List<uint> Friends { get; }
			#region User Code (IRpc_GetFriends other) BEGIN
			#endregion User Code (IRpc_GetFriends other) END
		}

		#region User Code (Recv_GetFriends) BEGIN
		#endregion User Code (Recv_GetFriends) END
		private void Recv_GetFriends(BinaryReader r)
		{
			UInt16 _rpcId = r.ReadUInt16();
			Byte _type = r.ReadByte();

			switch(_type)
			{
				case 0:
				{
					#region User Code (Recv pre friends) BEGIN
					#endregion User Code (Recv pre friends) END
					// Read.List takes Read.UInt as its element reader and returns a function that
					// is then applied to r.
					List<uint> friends = Read.List<uint>(Read.UInt)(r);
					#region User Code (Recv post friends) BEGIN
					#endregion User Code (Recv post friends) END
					#region User Code (Recv before) BEGIN
					#endregion User Code (Recv before) END

					Rpc_GetFriends rpc = _FindRpc<Rpc_GetFriends>(_rpcId);

					rpc._Success(friends);
					#region User Code (Recv after) BEGIN
					#endregion User Code (Recv after) END
					break;
				}

				case 255:
				{
					Exception exception;

					{
						#region User Code (Recv pre UnknownRemoteException msg) BEGIN
						#endregion User Code (Recv pre UnknownRemoteException msg) END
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


		// function AddFriend
		public void AddFriend(uint id)
		{
			#region User Code (AddFriend) BEGIN
			#endregion User Code (AddFriend) END

			// AddFriend writes only function id 7 and the friend id, with no call id, so the
			// caller gets no confirmation. _Recv has no case 7.
			var w = _BeginSend();
			w.Write((byte)7); // function id
			Write.UInt(w, id);
			_Send();

			#region User Code (AddFriend) BEGIN
			#endregion User Code (AddFriend) END
		}


		// function DelFriend
		public void DelFriend(uint id)
		{
			#region User Code (DelFriend) BEGIN
			#endregion User Code (DelFriend) END

			// DelFriend has the same one-way form as AddFriend, using function id 8.
			var w = _BeginSend();
			w.Write((byte)8); // function id
			Write.UInt(w, id);
			_Send();

			#region User Code (DelFriend) BEGIN
			#endregion User Code (DelFriend) END
		}


		// function PlayerMessage
		public void PlayerMessage(List<uint> players, string messageName, string messageData)
		{
			#region User Code (PlayerMessage) BEGIN
			#endregion User Code (PlayerMessage) END

			var w = _BeginSend();
			w.Write((byte)9); // function id
			// players and messageName must be non-null, each checked after the function id is
			// written. messageData goes through Write.Optional and may be null.
			if(players != null) Write.List<uint>(Write.UInt)(w, players);
			else throw new ArgumentNullException("players");
			if(messageName != null) Write.String(w, messageName);
			else throw new ArgumentNullException("messageName");
			Write.Optional<string>(Write.String)(w, messageData);
			_Send();

			#region User Code (PlayerMessage) BEGIN
			#endregion User Code (PlayerMessage) END
		}

		#region User Code (Recv_FriendOnlineStatus) BEGIN
		#endregion User Code (Recv_FriendOnlineStatus) END
		private void Recv_FriendOnlineStatus(BinaryReader r)
		{
		    #region User Code (Event BeforeArguments) BEGIN
		    #endregion User Code (Event BeforeArguments) END

			#region User Code (Recv pre id) BEGIN
			#endregion User Code (Recv pre id) END
			// Events carry no call id and no status byte. Their arguments follow the function id
			// directly.
			uint id = Read.UInt(r);
			#region User Code (Recv pre online) BEGIN
			#endregion User Code (Recv pre online) END
			bool online = Read.Bool(r);
			#region User Code (Recv before) BEGIN
			#endregion User Code (Recv before) END
			#region User Code (Recv after) BEGIN
			#endregion User Code (Recv after) END

			// The arguments are read before the Listener check, so they are consumed from r
			// whether or not a listener is set.
			if(Listener != null) Listener.FriendOnlineStatus(id, online);
			else _UnhandledRecv("FriendOnlineStatus");
		}
		#region User Code (Recv_PlayerMessage) BEGIN
		#endregion User Code (Recv_PlayerMessage) END
		private void Recv_PlayerMessage(BinaryReader r)
		{
		    #region User Code (Event BeforeArguments) BEGIN
		    #endregion User Code (Event BeforeArguments) END

			#region User Code (Recv pre fromPlayer) BEGIN
			#endregion User Code (Recv pre fromPlayer) END
			uint fromPlayer = Read.UInt(r);
			#region User Code (Recv pre messageName) BEGIN
			#endregion User Code (Recv pre messageName) END
			string messageName = Read.String(r);
			#region User Code (Recv pre messageData) BEGIN
			#endregion User Code (Recv pre messageData) END
			// This reads the optional field that PlayerMessage sends, so messageData may be null.
			// fromPlayer and messageName are always present.
			string messageData = Read.Optional<string>(Read.String)(r);
			#region User Code (Recv before) BEGIN
			#endregion User Code (Recv before) END
			#region User Code (Recv after) BEGIN
			#endregion User Code (Recv after) END

			// If Listener is null, the event is reported to _UnhandledRecv by name and otherwise
			// dropped.
			if(Listener != null) Listener.PlayerMessage(fromPlayer, messageName, messageData);
			else _UnhandledRecv("PlayerMessage");
		}
		public override void _Recv(BinaryReader r)
		{
			// Reply ids 0, 1 and 3 to 6 match the requests that create an Rpc. Ids 2, 7, 8 and 9
			// have no case, because those requests get no reply. Ids 10 and 11 are pushed events.
			// Any id not listed throws UnknownServiceFunctionException.
			Byte _functionId = r.ReadByte();

			switch(_functionId)
			{
				
				case 0: Recv_GetData(r); break;
				
				case 1: Recv_GetValue(r); break;
				
				case 3: Recv_FindPlayer(r); break;
				
				case 4: Recv_GetAccount(r); break;
				
				case 5: Recv_GetPlayerValue(r); break;
				
				case 6: Recv_GetFriends(r); break;
				
				case 10: Recv_FriendOnlineStatus(r); break;
				
				case 11: Recv_PlayerMessage(r); break;
				default: throw new UnknownServiceFunctionException(_functionId);
			}
		}

		#region User Code (Additional functions) BEGIN
		#endregion User Code (Additional functions) END
	}
}
