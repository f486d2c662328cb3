using System;
using System.IO;
using Igor;

namespace Protocol
{
	public enum AccountSource
	{
		GUEST,
		User = 1
	}

	/// <summary>
	/// A player's account: the name he logs in with and where it comes from. Written as the name
	/// string, then the source as one byte.
	/// </summary>
	public class Account : IReadable, IWritable
	{
		public string Id { get; set; }
		public AccountSource Source { get; set; }

		public void Write(BinaryWriter w)
		{
			if(Id != null) Igor.Write.String(w, Id);
			else throw new ArgumentNullException("Id");
			Igor.Write.Byte(w, (byte)Source);
		}

		public void Read(BinaryReader r)
		{
			Id = Igor.Read.String(r);
			Source = (AccountSource)Igor.Read.Byte(r);
		}
	}

	/// <summary>
	/// The server's refusal of a login, read from the stream: one reason string.
	/// </summary>
	public class ELoginFailed : Exception, IReadable
	{
		public string Reason { get; private set; }

		public override string Message { get { return Reason; } }

		public void Read(BinaryReader r)
		{
			Reason = Igor.Read.String(r);
		}
	}
}
