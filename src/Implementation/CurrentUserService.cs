/*
 * Exposes claims of the user on the current HTTP request, reading them through
 * IHttpContextAccessor on every property access.
 */
using CybeVel.Contract;
using Microsoft.AspNetCore.Http;
using System.Security.Claims;

namespace CybeVel.Implementation
{
    public class CurrentUserService : ICurrentUserService
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public CurrentUserService(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }
        public string UserId
        {
            get
            {
                // Null when there is no current request, no user, or no name-identifier claim.
                return _httpContextAccessor.HttpContext?.User?.FindFirstValue(ClaimTypes.NameIdentifier);
            }
        }

        public string RoleName
        {
            get
            {
                // Gives only the first role claim when the user holds several.
                return _httpContextAccessor.HttpContext?.User?.FindFirstValue(ClaimTypes.Role);
            }
        }

        public string Email
        {
            get
            {
                return _httpContextAccessor.HttpContext?.User?.FindFirstValue(ClaimTypes.Email);
            }
        }
    }
}
