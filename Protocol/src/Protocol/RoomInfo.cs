/*
 * Reads and writes a room summary (a 32-bit id, a name, a player count as one byte, and a lock
 * flag) on a binary stream. Write first emits a four-flag BitField and then the fields in a fixed
 * order. Read rebuilds that BitField and reads each field only when its flag is set. Both methods
 * must therefore keep the same field order and the same flag positions.
 */
using System;
using System.IO;
using Igor;

namespace Protocol
{
	public class RoomInfo : IReadable, IWritable
	{
		#region User Code (Base) BEGIN
		#endregion User Code (Base) END

		public RoomInfo()
		{
			#region User Code (RoomInfo::RoomInfo) BEGIN
			#endregion User Code (RoomInfo::RoomInfo) END
		}
		public uint RoomId { get; set; }
		public string Name { get; set; }
		public byte PlayersCount { get; set; }
		public bool Locked { get; set; }
		#region User Code (RoomInfo other) BEGIN
		#endregion User Code (RoomInfo other) END

		public void Write(BinaryWriter w)
		{
			// Flags 0, 2 and 3 are always true, and only flag 1 follows Name. With Name "Lobby"
			// all four flags are set. With a null Name flag 1 is false, but the else branch below
			// still throws ArgumentNullException, and by then the bit field and RoomId are already
			// in w.
			var _bits = new BitField(new bool[]{true, Name != null, true, true});
			#region User Code (RoomInfo::Write BeforeBitField) BEGIN
			#endregion User Code (RoomInfo::Write BeforeBitField) END
			_bits.Write(w);
			#region User Code (RoomInfo::Write PreRoomId) BEGIN
			#endregion User Code (RoomInfo::Write PreRoomId) END
			Igor.Write.UInt(w, RoomId);
			#region User Code (RoomInfo::Write PostRoomId) BEGIN
			#endregion User Code (RoomInfo::Write PostRoomId) END
			if(Name != null)
			{
				#region User Code (RoomInfo::Write PreName) BEGIN
				#endregion User Code (RoomInfo::Write PreName) END
				Igor.Write.String(w, Name);
				#region User Code (RoomInfo::Write PostName) BEGIN
				#endregion User Code (RoomInfo::Write PostName) END
			}
			else throw new ArgumentNullException("Name");
			#region User Code (RoomInfo::Write PrePlayersCount) BEGIN
			#endregion User Code (RoomInfo::Write PrePlayersCount) END
			Igor.Write.Byte(w, PlayersCount);
			#region User Code (RoomInfo::Write PostPlayersCount) BEGIN
			#endregion User Code (RoomInfo::Write PostPlayersCount) END
			#region User Code (RoomInfo::Write PreLocked) BEGIN
			#endregion User Code (RoomInfo::Write PreLocked) END
			Igor.Write.Bool(w, Locked);
			#region User Code (RoomInfo::Write PostLocked) BEGIN
			#endregion User Code (RoomInfo::Write PostLocked) END
			#region User Code (RoomInfo::Write) BEGIN
			#endregion User Code (RoomInfo::Write) END
		}

		public void Read(BinaryReader r)
		{
            #region User Code (RoomInfo::Read BeforeBitField) BEGIN
            #endregion User Code (RoomInfo::Read BeforeBitField) END
			// The count 4 matches the four flags that Write builds, so the flag positions read
			// here line up with the fields that follow.
			var _bits = new BitField(4);
			_bits.Read(r);
			#region User Code (RoomInfo::Read BeforePresent) BEGIN
			#endregion User Code (RoomInfo::Read BeforePresent) END
			// A cleared flag leaves RoomId, PlayersCount or Locked at the value they already hold.
			// Only Name is reset, to null, in the else branch below.
			if(_bits[0])
			{
				#region User Code (RoomInfo::Read BeforeRoomId) BEGIN
				#endregion User Code (RoomInfo::Read BeforeRoomId) END
				RoomId = Igor.Read.UInt(r);
				#region User Code (RoomInfo::Read AfterOrBeforeRoomId) BEGIN
				#endregion User Code (RoomInfo::Read AfterOrBeforeRoomId) END
			}
			if(_bits[1])
			{
				#region User Code (RoomInfo::Read BeforeName) BEGIN
				#endregion User Code (RoomInfo::Read BeforeName) END
				// Name is read after RoomId and before PlayersCount, the same order Write uses.
				Name = Igor.Read.String(r);
				#region User Code (RoomInfo::Read AfterOrBeforeName) BEGIN
				#endregion User Code (RoomInfo::Read AfterOrBeforeName) END
			}
			else
			{
				Name = null;
			}
			if(_bits[2])
			{
				#region User Code (RoomInfo::Read BeforePlayersCount) BEGIN
				#endregion User Code (RoomInfo::Read BeforePlayersCount) END
				PlayersCount = Igor.Read.Byte(r);
				#region User Code (RoomInfo::Read AfterPlayersCount BeforeLocked) BEGIN
				#endregion User Code (RoomInfo::Read AfterPlayersCount BeforeLocked) END
			}
			if(_bits[3])
			{
				#region User Code (RoomInfo::Read BeforeLocked) BEGIN
				#endregion User Code (RoomInfo::Read BeforeLocked) END
				Locked = Igor.Read.Bool(r);
				#region User Code (RoomInfo::Read AfterLocked) BEGIN
				#endregion User Code (RoomInfo::Read AfterLocked) END
			}
			#region User Code (RoomInfo::Read AfterAll) BEGIN
			#endregion User Code (RoomInfo::Read AfterAll) END
		}
	}
}
