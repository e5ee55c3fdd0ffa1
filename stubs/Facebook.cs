// Stand-in for the Facebook SDK's sign-in, which cannot be had here: nobody is logged in until the
// example's `login` command or a test says so.
public static class FB
{
    public static bool IsLoggedIn { get; set; }
}
