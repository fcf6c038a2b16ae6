/*
 * Holds the role name "Admin" as a shared constant.
 */
namespace CybeVel.Helper
{
    public static class Constants
    {
        public const string AdminRole = "Admin";
    }
}
