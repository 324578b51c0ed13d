using System.Collections;

namespace solnerex.core.endorsement
{
	/// <summary>
	/// Looks at a request, and may deny it, while the endorser waits.
	/// </summary>
	public interface IRequestHandler<T> where T : Request
	{
		IEnumerator Handle(T request);
	}
}
