/*
 * Exposes the signed-in user's id, email and role name as strings.
 */
namespace CybeVel.Contract
{
    public interface ICurrentUserService
    {
        string UserId { get; }
        string Email { get; }
        string RoleName { get; }

    }
}
