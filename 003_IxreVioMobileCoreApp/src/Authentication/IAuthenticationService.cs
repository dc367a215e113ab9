using System.Threading.Tasks;
using IxreVio.MobileCore.Models.Authentication;
using Refit;

namespace IxreVio.MobileCore.Authentication
{
    /// <summary>
    /// Refit interface of the sign-in service: the login request is posted to the authentication
    /// endpoint itself, which answers with the token.
    /// </summary>
    public interface IAuthenticationService
    {
        [Post("")]
        Task<LoginResponse> Login([Body] LoginRequest loginRequest);
    }
}
