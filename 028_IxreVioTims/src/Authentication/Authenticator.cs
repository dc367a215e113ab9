using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Authentication;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.Authentication
{
    /// <summary>
    /// Keeps, beside the session the core authenticator saves, what the user may use: the token's
    /// authIds that name an Authorizations feature or an ApplicationGroupAuthorization group. Names
    /// the app doesn't know are skipped.
    /// </summary>
    public class Authenticator : MobileCore.Authentication.Authenticator
    {
        private readonly LazyDependency<ILocalSettings> mTimsLocalSettings = new LazyDependency<ILocalSettings>();

        #region Protected Methods

        protected override void SaveAuthentication(JsonWebToken token, string username, string initials)
        {
            base.SaveAuthentication(token, username, initials);

            var authIds = token.ParsedJwtPayload.AuthIds ?? new string[0];
            TimsLocalSettings.Authorizations = _ParseNames<Authorizations>(authIds);
            TimsLocalSettings.ApplicationGroupAuthorizations = _ParseNames<ApplicationGroupAuthorization>(authIds)
                .Where(group => group != ApplicationGroupAuthorization.None).ToList();
        }

        #endregion

        #region Private Methods

        private static List<TEnum> _ParseNames<TEnum>(IEnumerable<string> names) where TEnum : struct, Enum
        {
            return names.Where(name => Enum.GetNames(typeof(TEnum)).Contains(name))
                .Select(name => (TEnum)Enum.Parse(typeof(TEnum), name)).ToList();
        }

        #endregion

        #region Dependencies

        protected ILocalSettings TimsLocalSettings => mTimsLocalSettings.Value;

        #endregion
    }
}
