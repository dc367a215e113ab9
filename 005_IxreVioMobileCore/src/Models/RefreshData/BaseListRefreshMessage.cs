/*
 * A refresh message whose result is a list, adding Value to the status fields inherited from
 * BaseRefreshMessage.
 */
using System.Collections.Generic;

namespace IxreVio.MobileCore.Models.RefreshData
{
    public abstract class BaseListRefreshMessage<TValue> : BaseRefreshMessage
    {
        #region Public Properties

        public List<TValue> Value { get; set; }

        #endregion Public Properties
    }
}
