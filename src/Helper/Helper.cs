using CybeVel.Implementation;
using System.Collections.Generic;
using System.Security.Claims;

namespace CybeVel.Helper
{
    /// <summary>
    /// Builds a fixed claim list for an admin user: one User claim and one Role claim, each with
    /// the value "1". The claim type names come from UserClaims.
    /// </summary>
    public static class Helper
    {
        #region User details in claims
        public static List<Claim> GetAdminUserClaims()
        {
            return new List<Claim>
            {
                new Claim(UserClaims.User, "1"),
                new Claim(UserClaims.Role, "1")
            };
        }
        #endregion
    }
}
