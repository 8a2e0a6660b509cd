/// <summary>
/// Account type sent with the guest registration (307). Guest logins themselves use 10000
/// (IntroManager.LoginGuestSuccess); the registered guest account becomes a WELLDONE account.
/// </summary>
public enum LoginType
{
	WELLDONE = 10001,
}
