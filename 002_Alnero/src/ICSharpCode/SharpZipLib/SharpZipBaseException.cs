using System;
using System.Runtime.Serialization;

namespace ICSharpCode.SharpZipLib
{
	/// <summary>
	/// SharpZipBaseException is the base exception class for SharpZipLib.
	/// All library exceptions are derived from this.
	/// </summary>
	/// <remarks>NOTE: Not all exceptions thrown will be derived from this class.
	/// A variety of other exceptions are possible for example <see cref="ArgumentNullException"></see></remarks>
	[Serializable]
	public class SharpZipBaseException : ApplicationException
	{
		#region Constructors
		/// <summary>
		/// Deserialization constructor 
		/// </summary>
		/// <param name="info"><see cref="SerializationInfo"/> for this constructor</param>
		/// <param name="context"><see cref="StreamingContext"/> for this constructor</param>
		protected SharpZipBaseException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		
		/// <summary>
		/// Initialise a new instance of <see cref="SharpZipBaseException"></see>.
		/// </summary>
		public SharpZipBaseException() : base()
		{
		}
		
		/// <summary>
		/// Initialise a new instance of <see cref="SharpZipBaseException"></see> with its message string.
		/// </summary> 
		/// <param name="message">A <see cref="string"/> that describes the error.</param>
		public SharpZipBaseException(string message) : base(message)
		{
		}
		
		/// <summary>
		/// Initialise a new instance of <see cref="SharpZipBaseException"></see>.
		/// </summary>
		/// <param name="message">A <see cref="string"/> that describes the error. The caller is responsible
		/// for ensuring this message is approptiately localized.</param>
		/// <param name="innerException">The instance of <see cref="Exception"/> that is the cause of this rule violation.</param>
		public SharpZipBaseException(string message, Exception innerException) : base(message, innerException)
		{
		}
		#endregion
	}
}
