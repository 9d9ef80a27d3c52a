/*
 * Wraps a sequence of request steps so that it can be both stepped as an enumerator and read as an
 * IRequest. As the caller advances a WWWRequest, it keeps the last RequestStatus and the last
 * UnityEngine.WWW yielded by the inner enumerator. When the steps run out with an ERROR status, it
 * derives a more specific status from the error text. FailedRequest is a request that is already
 * finished, with a fixed status and reason.
 */
using System;
using System.Collections;
using System.Collections.Generic;

// New asynchronous versions of WWW, returning an enumerator.
namespace Alnero
{
	internal class WWWRequest : IRequest, IEnumerator
	{
		UnityEngine.WWW www;
		IEnumerator actions;
		bool markedAsDone;
		RequestStatus status;

		public WWWRequest(IEnumerator requestActions)
		{
			actions = requestActions;
		}

		public string Error {
			get {
		        // Error stays null until a WWW has been captured, has finished and reports a
		        // non-empty error.
		        if (www == null || !www.isDone || String.IsNullOrEmpty(www.error))
					return null;
				
				// Look for more accurate status in HTTP header first
				if (www.responseHeaders != null) {
					try {
						// Reading a missing key through the indexer can throw
						// KeyNotFoundException, which is caught so the generic error text is used
						// instead.
						string headerStatus = www.responseHeaders["X-STATUS"];
						if (headerStatus != null)
							return headerStatus;
			        }
			        catch ( System.Collections.Generic.KeyNotFoundException ) {}
				}
				
				// Return generic reason for the status
				return www.error;
			}
		}
		
		public IDictionary<string, object> Result {
			get {
		        // A result is parsed only for a finished WWW with no error, so a failed request
		        // yields null rather than a parse of the error body.
		        if (www == null || !www.isDone || !String.IsNullOrEmpty(www.error))
					return null;
				
				return WebData.DictFromBytes(www.bytes);
			}
		}
		
		public bool isDone { get { return markedAsDone; } }
		public RequestStatus Status { get { return status; } }

		public object Current {
			get { return actions.Current; }
		}
		
		public bool MoveNext()
		{
			bool more = actions.MoveNext();
			markedAsDone = !more;
			
			// A yielded RequestStatus replaces the stored status, and a yielded WWW is kept for
			// Error and Result; any other value only passes through Current.
			if (actions.Current is RequestStatus)
				status = (RequestStatus)actions.Current;
			else if (actions.Current is UnityEngine.WWW)
				www = actions.Current as UnityEngine.WWW;
			
			// The status is refined only after the last step. For example, an error of "404 Not
			// Found" turns ERROR into FAIL_NOT_FOUND.
			if (markedAsDone && status == RequestStatus.ERROR)
				status = StatusFromWebError();
			
			return more;
		}
		
		public void Reset() { /* Nothing to do */ }
		
		RequestStatus StatusFromWebError()
		{
			string why = Error;
			
			// Check for status reported at start of string
			if (String.IsNullOrEmpty(why))
				return RequestStatus.STATUS_OK;
			else if (why.StartsWith("200"))
				return RequestStatus.STATUS_OK;
			else if (why.StartsWith("400"))
				return RequestStatus.FAIL_BAD;
			else if (why.StartsWith("401"))
				return RequestStatus.FAIL_AUTH;
			else if (why.StartsWith("403"))
				return RequestStatus.FAIL_FORBIDDEN;
			else if (why.StartsWith("404"))
				return RequestStatus.FAIL_NOT_FOUND;
			else if (why.StartsWith("409"))
				return RequestStatus.FAIL_CONFLICT;
			else
				return RequestStatus.FAIL_UNKNOWN;
		}
	}
	
	/// <summary>
	/// Already complete when built: MoveNext returns false at once, so anything that steps through
	/// it ends immediately.
	/// </summary>
	internal class FailedRequest : IRequest, IEnumerator
	{
		RequestStatus status;
		string reason;
		
		public FailedRequest(RequestStatus statuscode, string why)
		{
			status = statuscode;
			reason = why;
		}
		
		public string Error { get { return reason; } }
		public IDictionary<string, object> Result { get { return null; } }
		public bool isDone { get { return true; } }
		public RequestStatus Status { get { return status; } }
		public object Current { get { return null; } }
		public bool MoveNext() { return false; }
		public void Reset() { }
	}
}
