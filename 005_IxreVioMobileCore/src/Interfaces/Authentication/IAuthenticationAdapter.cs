/*
 * Checks a username and password asynchronously, returning a LoginResponse. Reset is a separate
 * call.
 */
using System.Threading.Tasks;
using IxreVio.MobileCore.Models.Authentication;

namespace IxreVio.MobileCore.Interfaces.Authentication
{
    public interface IAuthenticationAdapter
    {
        Task<LoginResponse> AuthenticateUser(string username, string password);

        void Reset();
    }
}
