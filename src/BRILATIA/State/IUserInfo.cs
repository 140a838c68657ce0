namespace BRILATIA.State
{
	using System;

	/// <summary>
	/// A signed-in account or one of its linked provider accounts, with the provider as the social SDK names it.
	/// </summary>
	public interface IUserInfo
	{
		string DisplayName { get; }

		string Email { get; }

		Uri PhotoUrl { get; }

		BRILATIA.Social.Provider ProviderId { get; }

		string UserId { get; }
	}
}
