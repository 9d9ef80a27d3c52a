namespace Alnero
{
	/// <summary>
	/// State of an IRequest. ERROR is provisional: a finished request refines it from the HTTP
	/// status (see WWWRequest).
	/// </summary>
	public enum RequestStatus
	{
		NONE,
		PENDING,
		STATUS_OK,
		ERROR,
		FAIL_BAD,
		FAIL_AUTH,
		FAIL_FORBIDDEN,
		FAIL_NOT_FOUND,
		FAIL_CONFLICT,
		FAIL_UNKNOWN,
	}
}
