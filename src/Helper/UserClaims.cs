/*
 * Claim type names used for the User and Role claims.
 */
namespace CybeVel.Helper
{
    public static class UserClaims
    {
        public const string User = "User";
        public const string Role = "Role";
    }
}
