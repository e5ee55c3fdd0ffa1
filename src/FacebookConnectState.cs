/// <summary>
/// The steps of the Facebook connect popup: two to log in, two to log out.
/// </summary>
public enum FacebookConnectState
{
    LOGIN_STEP1,
    LOGIN_STEP2,
    LOGOUT_STEP1,
    LOGOUT_STEP2
}
