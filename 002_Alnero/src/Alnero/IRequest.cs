using System.Collections;
using System.Collections.Generic;

namespace Alnero
{
	/// <summary>
	/// A web request run as a coroutine: step it (StartCoroutine) until isDone, then read Status,
	/// and Result (the decoded answer) or Error (the reason of a failure).
	/// </summary>
	public interface IRequest : IEnumerator
	{
		string Error { get; }
		IDictionary<string, object> Result { get; }
		bool isDone { get; }
		RequestStatus Status { get; }
	}
}
