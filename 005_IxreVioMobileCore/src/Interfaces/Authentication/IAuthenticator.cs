/*
 * Authenticates with a username, password and initials, returning a Result. It also reads and
 * stores a token string.
 */
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;

namespace IxreVio.MobileCore.Interfaces.Authentication
{
    public interface IAuthenticator
    {
        Task<Result> AuthenticateUser(string username, string password, string initials);

        string GetToken();

        void SaveToken(string token);
    }
}
