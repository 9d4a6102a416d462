// Stand-in for the Facebook SDK's Facebook.Unity result interfaces: a result only says whether the call
// was cancelled and what error it met.
namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }

		bool Cancelled { get; }
	}

	public interface IAppInviteResult : IResult
	{
	}
}
